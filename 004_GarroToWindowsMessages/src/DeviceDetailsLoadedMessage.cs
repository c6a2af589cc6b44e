/*
 * Carries one DeviceDetailModel reference, null until assigned, with no validation performed.
 */
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Messages
{
    public class DeviceDetailsLoadedMessage
    {
        public DeviceDetailModel DeviceDetails { get; set; }
    }
}
