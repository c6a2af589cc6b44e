/*
 * Holds one toast-enabled flag, which is false when left unset.
 */
namespace GarroTo.Windows.Messages
{
    public class IsToastEnabledMessage
    {
        public bool IsToastEnabled { get; set; }
    }
}
