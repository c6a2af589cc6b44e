/*
 * Turns weather-alert results from a WeatherServiceProvider into bindable AlertModel collections.
 * The constructor builds one provider with fixed endpoint settings and "en-us" as the language.
 * SetLanguageCode passes a new language to that same provider. GetLocationAlerts awaits the
 * provider and copies each alert and its areas into new model objects.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GarroTo.Windows.Api.Services.Weather;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Services
{
    public class AlertDataService : IAlertDataService
    {
        private const string ApiVersion = "v1";
        private const string ApiUrl = "http://api.weather.example/";
        private const string ApiKey = "YOUR_API_KEY";

        /// <summary>
        /// Created once in the constructor and used by every later call, so a language set through
        /// SetLanguageCode applies to the requests that GetLocationAlerts makes afterwards.
        /// </summary>
        private readonly WeatherServiceProvider _alertServiceProvider;

        public AlertDataService()
        {
            _alertServiceProvider = new WeatherServiceProvider(ApiKey, ApiUrl, ApiVersion, "en-us");

            _alertServiceProvider.SetLanguageCode("en-us");
        }

        public void SetLanguageCode(string languageCode)
        {
            _alertServiceProvider.SetLanguageCode(languageCode);
        }

        /// <summary>
        /// Builds a new collection with one AlertModel per provider result, in the provider's
        /// order. Each AlertModel holds one AlertAreaModel per area of that alert, also in order.
        /// Title always takes the English description and TitleLocal takes the localized one.
        /// </summary>
        public async Task<ObservableCollection<AlertModel>> GetLocationAlerts(string locationKey)
        {
            var alertsListData = new ObservableCollection<AlertModel>();

            var alertApiResults = await _alertServiceProvider.GetAlertsDetails(locationKey);

            foreach (var result in alertApiResults)
            {
                // A null or empty localized description is overwritten on the result object with
                // the English text. TitleLocal then carries English for that alert instead of
                // being blank.
                if (string.IsNullOrEmpty(result.Description.Localized))
                {
                    result.Description.Localized = result.Description.English;
                }

                var model = new AlertModel
                {
                    AlertId = result.AlertId,
                    CountryCode = result.CountryCode,
                    Source  = result.Source,
                    Areas = new ObservableCollection<AlertAreaModel>(),
                    Title = result.Description.English,
                    TitleLocal = result.Description.Localized,
                    Type = result.Type,
                    Priority = result.Priority
                };

                foreach (var area in result.Area)
                {
                    var area1 = new AlertAreaModel
                    {
                        Name = area.Name,
                        StartTime = area.StartTime,
                        EndTime = area.EndTime,
                        LastAction = area.LastAction.English,
                        LastActionLocal = area.LastAction.Localized,
                        AlertText = area.Text
                    };

                    model.Areas.Add(area1);
                }

                alertsListData.Add(model);
            }

            return alertsListData;
        }
    }
}
