/*
 * Daytime and Nighttime alias 0 and 1, and WeatherAlarmHeadline follows Nighttime, so it takes the
 * value 2.
 */
namespace GarroTo.Windows.Models.Types
{
    public enum HalfDayForecastType
    {
        Day,
        Night,
        Daytime = Day,
        Nighttime = Night,
        WeatherAlarmHeadline
    }
}
