/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace GarroTo.Windows.Api.Common.Measurements
{
    public class Elevation
    {
        public Elevation()
        {
        }
    }
}
