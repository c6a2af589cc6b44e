/*
 * Weather alarm kinds, numbered from 0 in declaration order.
 */
namespace GarroTo.Windows.Models.Types
{
    public enum WeatherAlarmType
    {
        Ice = 0,
        Rain,
        Snow,
        Thunderstorm,
        WindSpeed,
        WindGust,
        WindGusts = WindGust,
        /// <summary>
        /// WindGusts reuses 5, so HardFreeze takes 5 + 1 = 6.
        /// </summary>
        HardFreeze
    }
}
