/*
 * Error codes run from 0 to 9, and GpsError, GpsTimeout and WeatherDataError alias the values 7, 8
 * and 1, so a switch can list only one name for each value.
 */
namespace GarroTo.Windows.Models.Types
{
    public enum ErrorCodeType
    {
        UnableToConnectNetwork,
        FailedToGetWeatherData,
        FailedToGetCurrentConditionsData,
        FailedToGetForecastData,
        FailedToGetHourlyData,
        FailedToGetVideos,
        FailedParsingVideos,
        GpsFailure,
        GpsLocateTimedOut,
        LocationAlreadyExistsInYourList,
        GpsError = GpsFailure,
        GpsTimeout = GpsLocateTimedOut,
        WeatherDataError = FailedToGetWeatherData
    }
}
