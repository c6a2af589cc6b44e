/*
 * Fetches current conditions for one location from a weather web API and reduces them to the few
 * values the lock screen draws. Callers set the language and unit flag first; these default to
 * en-us and imperial. GetWeatherData then downloads JSON and reads the first element of the
 * returned list. From it, it fills a BackgroundWeatherModel with formatted temperatures, the icon
 * code, the phrase and a random photo URL.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http;
using GarroTo.Windows.BackgroundTasks.Phone.Models;

namespace GarroTo.Windows.BackgroundTasks.Phone.Services
{
    public class BackgroundWeatherDataService
    {
        private const string ApiVersion = "v1";
        private const string ApiUrl = "http://weather-api.example/";
        private const string ApiKey = "YOUR_API_KEY";

        private string _languageCode;
        private bool _isMetric;

        public BackgroundWeatherDataService()
        {
            _languageCode = "en-us";
            _isMetric = false;
        }

        public void SetLanguageCode(string languageCode)
        {
            _languageCode = languageCode;
        }

        public void SetUnitsFlag(bool isMetric = false)
        {
            _isMetric = isMetric;
        }

        public async Task<BackgroundWeatherModel> GetWeatherData(string locationId)
        {
            using var request = new HttpClient();
            string json;

            var result = new BackgroundWeatherModel();
            // The unit flag is not sent; it only selects which temperature values are read below.
            var url = new Uri(ApiUrl + "currentconditions/" + ApiVersion + "/" + locationId + ".json?apikey=" + ApiKey + "&language=" + _languageCode + "&details=true&getphotos=true");

            try
            {
                // A request failure is rethrown unchanged, so callers see the original exception.
                json = await request.GetStringAsync(url);
            }
            catch (WebException e)
            {
                string.Format("WebException in MakeWebRequest for {0} [{1}] ", url, e.Message);
                throw;
            }
            catch (Exception e)
            {
                string.Format("Error in MakeWebRequest for {0} [{1}] ", url, e.Message);
                throw;
            }

            try
            {
                // Only the first entry is used. An empty list, a missing temperature block or an
                // empty Photos list fails inside this try and reaches the caller as an
                // InvalidOperationException wrapping the cause.
                var currentConditions = JsonConvert.DeserializeObject<List<BackgroundCurrentConditionsModel>>(json);

                if (_isMetric)
                {
                    // Metric values are rounded half away from zero, e.g. 21.5 gives 22° and -2.5
                    // gives -3°. Imperial values are used as they come.
                    result.Temperature = MathRound(currentConditions[0].Temperature.Metric.Value) + "°";
                    result.RealFeelTemperature = MathRound(currentConditions[0].RealFeelTemperature.Metric.Value) + "°";
                }
                else
                {
                    result.Temperature = currentConditions[0].Temperature.Imperial.Value + "°";
                    result.RealFeelTemperature = currentConditions[0].RealFeelTemperature.Imperial.Value + "°";
                }

                var weatherIconCode = currentConditions[0].WeatherIcon;

                // With no icon code, WeatherCode keeps the model's default.
                if (weatherIconCode != null)
                {
                    result.WeatherCode = weatherIconCode.Value;
                }

                result.ShortPhrase =  currentConditions[0].WeatherText;
                var random = new Random();
                // Next(Count) returns 0 to Count - 1, so any photo in the list can be picked.
                result.PhotoUrl = currentConditions[0].Photos[random.Next(currentConditions[0].Photos.Count)].PortraitLink;
            }
            catch (Exception e)
            {
                var errorMessage = string.Format("Error in Deserialization of {0} for {1} [{1}] ", typeof(List<BackgroundCurrentConditionsModel>).Name, url);
                throw new InvalidOperationException(errorMessage, e);
            }

            return result;
        }

        /// <summary>
        /// A missing value becomes 0 and is shown as 0°.
        /// </summary>
        private static double MathRound(double? value)
        {
            if (!value.HasValue)
            {
                return 0;
            }

            return Math.Round(value.Value, MidpointRounding.AwayFromZero);
        }
    }
}
