/*
 * Display model for one forecast hour. Unlike HalfDayForecastModel, almost every value, including
 * temperatures and precipitation amounts, is kept as a string with a separate unit string. Only
 * the date, weather code, alarm list, alarm flag and update time keep other types.
 */
using System;
using System.Collections.Generic;
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Models
{
    /// <summary>
    /// One forecast hour; values are display strings.
    /// </summary>
    public class HourlyModel
    {
        public DateTime Date { get; set; }
        public string ShortTime { get; set; }
        public string ShortTimeQualifier { get; set; }
        public string ShortPhrase { get; set; }
        public int WeatherCode { get; set; }
        public string PredictedTemperature { get; set; }
        public string PredictedTemperatureUnit { get; set; }
        public string PredictedRealFeel { get; set; }
        public string PredictedRealFeelUnit { get; set; }
        public string DewPoint { get; set; }
        public string Humidity { get; set; }
        public string UvText { get; set; }
        public string WindDirection { get; set; }
        public string WindSpeed { get; set; }
        public string WindSpeedUnit { get; set; }
        public string GustSpeed { get; set; }
        public string GustSpeedUnit { get; set; }
        public string ProbabilityOfPrecipation { get; set; }
        public string PrecipationAmountIce { get; set; }
        public string PrecipationAmountIceUnits { get; set; }
        public string PrecipationAmountRain { get; set; }
        public string PrecipationAmountRainUnits { get; set; }
        public string PrecipationAmountSnow { get; set; }
        public string PrecipationAmountSnowUnits { get; set; }
        /// <summary>
        /// Text here, but an int in HalfDayForecastModel.
        /// </summary>
        public string PrecipationAmountThunderstorms { get; set; }
        /// <summary>
        /// Nothing here creates this list, so it may be null; HasWeatherAlarm is a separate flag
        /// and is not computed from it.
        /// </summary>
        public List<WeatherAlarmType> Alarms { get; set; }
        public bool HasWeatherAlarm { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
