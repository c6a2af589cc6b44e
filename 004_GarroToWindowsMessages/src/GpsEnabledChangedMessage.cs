/*
 * Holds one GPS-enabled flag, which is false when left unset.
 */
namespace GarroTo.Windows.Messages
{
    public class GpsEnabledChangedMessage
    {
        public bool IsGpsEnabled { get; set; }
    }
}
