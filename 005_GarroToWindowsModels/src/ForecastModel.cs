/*
 * Holds one forecast period as display-ready values: a DateTime with separately stored date
 * strings, temperatures and phrases as text, numeric weather codes, moon phase, alarm flags and
 * alarm lists, and paired day and night figures for precipitation, wind, gusts and thunderstorm
 * probability. No member is computed from another, so a caller that changes Date must refresh the
 * date strings itself.
 */
using System;
using System.Collections.Generic;
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Models
{
    public class ForecastModel
    {
        public DateTime Date { get; set; }
        public String DayOfWeekTitle { get; set; }
        public String ShortDate { get; set; }
        public String ShortDateQualifier { get; set; }
        public String LongDate { get; set; }
        public string PredictedHi { get; set; }
        public string PredictedLow { get; set; }
        public string PredictedTemps { get; set; }
        public string PredictedTempsUnit { get; set; }
        public string PredictedRealFeelHi { get; set; }
        public string PredictedRealFeelLow { get; set; }
        public string ShortPhraseDay { get; set; }
        public string ShortPhraseNight { get; set; }

        public int WeatherCode { get; set; }
        public int WeatherCodeDay { get; set; }
        public int WeatherCodeNight { get; set; }
        public string MoonPhase { get; set; }
        public string MoonPhaseEnglish { get; set; }
        /// <summary>
        /// HasWeatherAlarms and the specific alarm flags are independent booleans, and setting one
        /// does not set or clear any other.
        /// </summary>
        public bool HasWeatherAlarms { get; set; }
        public bool HasWeatherAlarmRain { get; set; }
        public bool HasWeatherAlarmSnow { get; set; }
        public bool HasWeatherAlarmIce { get; set; }
        public bool HasWeatherAlarmWindGusts { get; set; }
        public bool HasWeatherAlarmWindSpeed { get; set; }
        public bool HasWeatherAlarmThunderstorm { get; set; }

        /// <summary>
        /// The class has no constructor, so both alarm lists are null until assigned and callers
        /// must check before iterating or adding.
        /// </summary>
        public List<WeatherAlarmType> AlarmsDay { get; set; }
        public List<WeatherAlarmType> AlarmsNight { get; set; }

        public string PrecipitationRainDay { get; set; }
        public string PrecipitationRainNight { get; set; }
        public string PrecipitationSnowDay { get; set; }
        public string PrecipitationSnowNight { get; set; }
        public string PrecipitationIceDay { get; set; }
        public string PrecipitationIceNight { get; set; }

        public string WindSpeedDay { get; set; }
        public string WindSpeedNight { get; set; }
        public string GustSpeedDay { get; set; }
        public string GustSpeedNight { get; set; }
        public string ThunderstormProbabilityDay { get; set; }
        public string ThunderstormProbabilityNight { get; set; }
    }
}
