/*
 * Holds one settable address string, which stays null unless a sender sets it.
 */
namespace GarroTo.Windows.Messages
{
    public class ActiveLoationAddressChangedMessage
    {
        public string Address { get; set; }
    }
}
