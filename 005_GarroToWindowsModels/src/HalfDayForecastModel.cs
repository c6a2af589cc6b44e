/*
 * Display model for one day or night of a daily forecast. Temperatures and wind speeds are whole
 * numbers with their own unit strings, precipitation amounts are doubles, and the probability and
 * the dates come as text. Alarm state is held twice: as an Alarms list of WeatherAlarmType and as
 * one flag per kind, and the class itself does not keep the two in step.
 */
using System;
using System.Collections.Generic;
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Models
{
    /// <summary>
    /// One half of a forecast day: lists hold a day entry followed by its night entry.
    /// </summary>
    public class HalfDayForecastModel
    {
        public HalfDayForecastType ForecastType { get; set; }
        public DateTime Date { get; set; }
        public string ShortDate { get; set; }
        public string LongDate { get; set; }
        public string ShortPhrase { get; set; }
        public int WeatherCode { get; set; }
        /// <summary>
        /// An int, so a value such as 21.6 has to be rounded or cut by whoever fills it; no
        /// fraction is stored.
        /// </summary>
        public int PredictedHi { get; set; }
        public string PredictedHiUnit { get; set; }
        public int PredictedLow { get; set; }
        public string PredictedLowUnit { get; set; }
        public int PredictedRealFeelHi { get; set; }
        public string PredictedRealFeelHiUnit { get; set; }
        public int PredictedRealFeelLow { get; set; }
        public string PredictedRealFeelLowUnit { get; set; }
        public string WindDirection { get; set; }
        public int WindSpeed { get; set; }
        public string WindSpeedUnit { get; set; }
        public int GustSpeed { get; set; }
        public string GustSpeedUnit { get; set; }
        public string ProbabilityOfPrecipitation { get; set; }
        public string ProbabilityOfPrecipitationSub { get; set; }
        /// <summary>
        /// Doubles keep amounts such as 0.25 as read, unlike the int temperatures above.
        /// </summary>
        public double PrecipationAmountIce { get; set; }
        public string PrecipationAmountIceUnits { get; set; }
        public double PrecipationAmountRain { get; set; }
        public string PrecipationAmountRainUnits { get; set; }
        public double PrecipationAmountSnow { get; set; }
        public string PrecipationAmountSnowUnits { get; set; }
        public int PrecipationAmountThunderstorms { get; set; }
        public string UV { get; set; }
        public string Sunrise { get; set; }
        public string Sunset { get; set; }
        public string Moonrise { get; set; }
        public string Moonset { get; set; }
        public string MoonPhase { get; set; }
        public string MoonPhaseEnglish { get; set; }
        public bool IsAttributed { get; set; }
        public bool IsAdvertisement { get; set; }
        public List<WeatherAlarmType> Alarms { get; set; }
        /// <summary>
        /// A summary flag beside the Alarms list and the per-kind flags below; nothing in this
        /// class derives it from them.
        /// </summary>
        public bool HasWeatherAlarm { get; set; }
        public bool HasWeatherAlarmRain { get; set; }
        public bool HasWeatherAlarmSnow { get; set; }
        public bool HasWeatherAlarmIce { get; set; }
        public bool HasWeatherAlarmWindGusts { get; set; }
        public bool HasWeatherAlarmWindSpeed { get; set; }
        public bool HasWeatherAlarmThunderstorm { get; set; }
        public bool HasWeatherAlarmNonWind { get; set; }
        public bool HasWeatherAlarmWind { get; set; }
        /// <summary>
        /// A summary text with its severity and effective date, held on each entry.
        /// </summary>
        public string LocalForecastSummary { get; set; }
        public int LocalForecastSummarySeverity { get; set; }
        public DateTime LocalForecastSummaryEffectiveDate { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
