/*
 * Holds an application's numeric ID, its name and free-text comments, all settable.
 */
namespace GarroTo.Common
{
    public class ApplicationInfo
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Comments { get; set; }
    }
}
