/*
 * Holds one lock-screen-enabled flag, which is false when left unset.
 */
namespace GarroTo.Windows.Messages
{
    public class LockScreenChangedMessage
    {
        public bool IsLockScreenEnabled { get; set; }
    }
}
