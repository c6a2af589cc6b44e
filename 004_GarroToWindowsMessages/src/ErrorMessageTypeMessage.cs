/*
 * Carries one ErrorCodeType value; if unset, it holds the enum's zero value.
 */
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Messages
{
    public class ErrorMessageTypeMessage
    {
        public ErrorCodeType ErrorCode { get; set; }
    }
}
