/*
 * Flat weather summary for background display: temperatures, forecast high and low, and wind kept
 * as ready-made strings, plus a numeric weather code, an alert flag and a photo URL.
 */
namespace GarroTo.Windows.BackgroundTasks.Phone.Models
{
    public class BackgroundWeatherModel
    {
        public string Temperature { get; set; }
        public string RealFeelTemperature { get; set; }
        public string ShortPhrase { get; set; }
        public int WeatherCode { get; set; }
        public string PredictedTemperatureHi { get; set; }
        public string PredictedTemperatureLow { get; set; }
        public string Wind { get; set; }
        public bool IsAlertActive { get; set; }
        public string PhotoUrl { get; set; }
    }
}
