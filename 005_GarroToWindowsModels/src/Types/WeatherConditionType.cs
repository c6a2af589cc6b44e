/*
 * Weather conditions numbered 0 to 19, from Sunny to MostlyCloudy, with ConditionsEnd (20) placed
 * after the last one.
 */
namespace GarroTo.Windows.Models.Types
{
    public enum WeatherConditionType
    {
        Sunny = 0,
        Cloudy,
        Hazy,
        Fog,
        Showers,
        PartlySunnyShowers,
        Thunderstorms,
        PartlyCloudyThunderstorms,
        Rain,
        Flurries,
        MostlyCloudyFlurries,
        Snow,
        Ice,
        RainSnow,
        Hot,
        Cold,
        Windy,
        Clear,
        MostlyClear,
        MostlyCloudy,
        /// <summary>
        /// Sits one past the last condition, so any member added before it changes its value.
        /// </summary>
        ConditionsEnd,
        // The names that MainViewModel maps weather codes to, for the conditions above.
        Default = ConditionsEnd,
        PC = MostlyClear,
        Clouds = MostlyCloudy,
        Haze = Hazy,
        Thunderstorm = Thunderstorms,
        MostlyCloudyThunderstorm = PartlyCloudyThunderstorms,
        Sleet = Ice,
        /// <summary>
        /// ICE is a separate name from Ice and carries RainSnow's value of 13, while Sleet carries
        /// Ice's value of 12.
        /// </summary>
        ICE = RainSnow,
        ClearNight = Clear
    }
}
