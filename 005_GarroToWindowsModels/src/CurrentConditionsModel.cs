/*
 * Flat view of current conditions for binding: each reading is a string with a separate unit
 * string, so a view shows value and unit without formatting. Only WeatherCode, IsDayTime,
 * WindDirectionDegrees and UpdatedDateTime keep non-string types.
 */
using System;

namespace GarroTo.Windows.Models
{
    /// <summary>
    /// Current conditions as display strings, in the units they were asked in.
    /// </summary>
    public class CurrentConditionsModel
    {
        public string ShortPhrase { get; set; }
        public int WeatherCode { get; set; }
        public bool IsDayTime { get; set; }
        public string Temperature { get; set; }
        public string TemperatureUnit { get; set; }
        public string RealFeelTemperature { get; set; }
        public string RealFeelTemperatureUnit { get; set; }
        public string CloudCover { get; set; }
        public string PressureTendency { get; set; }
        public string Humidity { get; set; }
        public string UV { get; set; }
        public string WindDirection { get; set; }
        /// <summary>
        /// Numeric degrees beside the text direction; a float here, where the API model gives an
        /// int?.
        /// </summary>
        public float WindDirectionDegrees { get; set; }
        public string WindSpeed { get; set; }
        public string WindSpeedUnit { get; set; }
        public string GustSpeed { get; set; }
        public string GustSpeedUnit { get; set; }
        public string Pressure { get; set; }
        public string PressureUnit { get; set; }
        public string Visibility { get; set; }
        public string VisibilityUnit { get; set; }
        public string PhotoUrl { get; set; }
        /// <summary>
        /// The update moment as a value; UpdateTime below is a separate string that nothing here
        /// derives from it.
        /// </summary>
        public DateTime UpdatedDateTime { get; set; }
        public string UpdateTime { get; set; }
    }
}
