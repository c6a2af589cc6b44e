/*
 * Declares the weather fetches the app awaits, all keyed by a location id except the minute cast,
 * which takes a point. Language and units are set on the service as state apart from these calls.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Contracts.Services
{
    /// <summary>
    /// Weather of a location: current conditions, half-day and hourly forecasts, lifestyle
    /// indices and the minute cast of a point.
    /// </summary>
    public interface IWeatherDataService
    {
        void SetLanguageCode(string languageCode);
        void SetUnitsFlag(bool isMetric = false);
        /// <summary>
        /// Only the location id is required: forceUpdate defaults to false, getDetails to true,
        /// units to WeatherUnitTypes.System.
        /// </summary>
        Task<CurrentConditionsModel> GetCurrentConditionsAsync(string locationId, bool forceUpdate = false, bool getDetails = true, WeatherUnitTypes metric = WeatherUnitTypes.System);
        /// <summary>
        /// Omitting forecastQuery asks for ForecastQueryDays.SevenDay.
        /// </summary>
        Task<ObservableCollection<HalfDayForecastModel>> GetHalfDayForecastsAsync(string locationId, ForecastQueryDays forecastQuery = ForecastQueryDays.SevenDay, bool forceUpdate = false, bool getDetails = true, WeatherUnitTypes metric = WeatherUnitTypes.System);
        Task<ObservableCollection<HourlyModel>> GetHourlyAsync(string locationId, bool forceUpdate = false, WeatherUnitTypes metric = WeatherUnitTypes.System);
        Task<ObservableCollection<LifestyleIndexModel>> GetLifestylesAsync(string locationId, int groupId);
        /// <summary>
        /// Takes a latitude and longitude pair string, like IGeoCodeService.GetStreetAddressAsync,
        /// not a location id.
        /// </summary>
        Task<MinuteCastModel> GetMinuteCastAsync(string latLonPair);
    }
}
