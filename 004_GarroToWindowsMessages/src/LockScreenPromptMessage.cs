/*
 * Holds one prompt-shown flag, which is false when left unset.
 */
namespace GarroTo.Windows.Messages
{
    public class LockScreenPromptMessage
    {
        public bool PromptShown { get; set; }
    }
}
