/*
 * Holds one prompted-for-push flag, which is false when left unset.
 */
namespace GarroTo.Windows.Messages
{
    public class PushNotificationPromptChangedMessage
    {
        public bool HasUserBeenPromptedForPush { get; set; }
    }
}
