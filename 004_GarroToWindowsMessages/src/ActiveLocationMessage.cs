/*
 * Wraps a single LocationModel reference; nothing checks it, so it may be null.
 */
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Messages
{
    public class ActiveLocationMessage
    {
        public LocationModel ActiveLocation { get; set; }
    }
}
