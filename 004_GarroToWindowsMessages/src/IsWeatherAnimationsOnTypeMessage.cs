/*
 * Holds one weather-animations flag, which is false when left unset.
 */
namespace GarroTo.Windows.Messages
{
    public class IsWeatherAnimationsOnTypeMessage
    {
        public bool IsWeatherAnimationsOn { get; set; }
    }
}
