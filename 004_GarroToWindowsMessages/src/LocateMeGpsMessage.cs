/*
 * Holds two independent flags, LocateMe and UserInitiated, both false unless set.
 */
namespace GarroTo.Windows.Messages
{
    public class LocateMeGpsMessage
    {
        public bool LocateMe { get; set; }
        public bool UserInitiated { get; set; }
    }
}
