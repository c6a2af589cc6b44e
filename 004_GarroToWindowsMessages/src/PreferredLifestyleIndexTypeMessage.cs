/*
 * Carries one int index with no range check, defaulting to 0.
 */
namespace GarroTo.Windows.Messages
{
    public class PreferredLifestyleIndexTypeMessage
    {
        public int LifestyleIndex { get; set; }
    }
}
