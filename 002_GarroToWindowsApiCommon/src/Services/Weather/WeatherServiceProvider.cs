using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GarroTo.Windows.Api.Models.Weather.Alerts;
using GarroTo.Windows.Api.Models.Weather.CurrentConditions;
using GarroTo.Windows.Api.Models.Weather.Forecasts;
using GarroTo.Windows.Api.Models.Weather.Indices;

namespace GarroTo.Windows.Api.Services.Weather
{
    /// <summary>
    /// Current conditions, forecasts, indices, minute cast and alerts of the GarroTo API. The
    /// metric flag is the caller's unit setting; each forecast call names its units.
    /// </summary>
    public class WeatherServiceProvider : ServiceProviderBase
    {
        public WeatherServiceProvider(string apiKey, string apiUrl, string apiVersion, string languageCode)
            : base(apiKey, apiUrl, apiVersion, languageCode)
        {
        }

        public bool IsMetric { get; private set; }

        public void SetMetricFlag(bool isMetric)
        {
            IsMetric = isMetric;
        }

        /// <summary>
        /// The answer is a list of one; it carries both unit systems, details and photos.
        /// </summary>
        public async Task<CurrentConditions> GetCurrentConditions(string locationKey)
        {
            var conditions = await GetAsync<List<CurrentConditions>>("currentconditions", locationKey + ".json", "&details=true&getphotos=true");
            return conditions == null ? null : conditions.FirstOrDefault();
        }

        public Task<ForecastSummary> GetForecastSummary(string locationKey, DailyForecastQuery query, bool isMetric)
        {
            return GetAsync<ForecastSummary>("forecasts", "daily/" + (int)query + "day/" + locationKey + ".json", "&details=true&metric=" + (isMetric ? "true" : "false"));
        }

        public async Task<IEnumerable<HourlyForecast>> GetHourlyForecasts(string locationKey, HourlyForecastQuery query, bool isMetric)
        {
            return await GetAsync<List<HourlyForecast>>("forecasts", "hourly/" + (int)query + "hour/" + locationKey + ".json", "&details=true&metric=" + (isMetric ? "true" : "false"));
        }

        /// <summary>
        /// The day's indices, at most count of them.
        /// </summary>
        public async Task<IEnumerable<DailyIndex>> GetIndices(string locationKey, int count, DailyForecastQuery query)
        {
            var indices = await GetAsync<List<DailyIndex>>("indices", "daily/" + (int)query + "day/" + locationKey + ".json", "&details=true");
            return indices == null ? null : indices.Take(count);
        }

        public Task<MinuteCast> GetMinuteCast(string latLonPair)
        {
            return GetAsync<MinuteCast>("forecasts", "minute.json", "&q=" + latLonPair);
        }

        public async Task<IEnumerable<Alert>> GetAlertsDetails(string locationKey)
        {
            return await GetAsync<List<Alert>>("alerts", locationKey + ".json", "&details=true");
        }
    }
}
