/*
 * Carries one DataDensityType value, which is the enum's zero value if never set.
 */
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Messages
{
    public class DataDensityChangedMessage
    {
        public DataDensityType DataDensity { get; set; }
    }
}
