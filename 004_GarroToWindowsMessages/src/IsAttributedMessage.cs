/*
 * Holds one attribution flag, which is false when left unset.
 */
namespace GarroTo.Windows.Messages
{
    public class IsAttributedMessage
    {
        public bool IsAttributed { get; set; }
    }
}
