/*
 * Carries one ForecastType value, which is the enum's zero value when left unset.
 */
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Messages
{
    public class PreferredForecastTypeMessage
    {
        public ForecastType ForecastType { get; set; }
    }
}
