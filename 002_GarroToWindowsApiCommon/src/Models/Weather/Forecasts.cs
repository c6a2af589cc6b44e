/*
 * Types Newtonsoft.Json fills from the forecast answers: a ForecastSummary of daily entries, a
 * list of HourlyForecast entries and a MinuteCast. Unlike current conditions, daily and hourly
 * readings are single Measurement values, because each request names one unit system. The two
 * enums supply the numbers placed in the request path. Daily entries split into Day and Night
 * HalfDay parts, which share the Wind, WindGust and Measurement shapes with the hourly entries.
 */
using System;
using System.Collections.Generic;
using GarroTo.Windows.Api.Models.Weather.Misc;
using Newtonsoft.Json;

namespace GarroTo.Windows.Api.Models.Weather.Forecasts
{
    /// <summary>
    /// The number of days a daily forecast asks for; the name gives the path, e.g. "5day".
    /// </summary>
    public enum DailyForecastQuery
    {
        /// <summary>
        /// The number, not the name, goes into the path: (int)FiveDay is 5, so
        /// WeatherServiceProvider builds daily/5day/.
        /// </summary>
        OneDay = 1,
        FiveDay = 5,
        FifteenDay = 15
    }

    /// <summary>
    /// The number of hours an hourly forecast asks for; the value gives the path, e.g. "72hour".
    /// </summary>
    public enum HourlyForecastQuery
    {
        /// <summary>
        /// The value 72 is cast into the path, giving hourly/72hour/.
        /// </summary>
        SeventyTwoHour = 72
    }

    /// <summary>
    /// A headline and the daily forecasts, in the unit system asked for. UpDateTime, LocationId,
    /// Query and IsMetric are kept by the caller and are not sent by the API.
    /// </summary>
    public class ForecastSummary
    {
        public Headline Headline { get; set; }
        public List<DailyForecast> DailyForecasts { get; set; }

        /// <summary>
        /// JsonIgnore means a value in the answer is never read into these four, and they are left
        /// out when the object is serialized again.
        /// </summary>
        [JsonIgnore]
        public DateTime UpDateTime { get; set; }

        [JsonIgnore]
        public string LocationId { get; set; }

        [JsonIgnore]
        public DailyForecastQuery Query { get; set; }

        [JsonIgnore]
        public bool IsMetric { get; set; }
    }

    public class Headline
    {
        public DateTime EffectiveDate { get; set; }
        public int Severity { get; set; }
        public string Text { get; set; }
    }

    public class DailyForecast
    {
        /// <summary>
        /// DateTimeOffset keeps the offset written in the answer, which a DateTime would fold into
        /// local or UTC time.
        /// </summary>
        public DateTimeOffset Date { get; set; }
        public Sun Sun { get; set; }
        public Moon Moon { get; set; }
        public TemperatureRange Temperature { get; set; }
        public TemperatureRange RealFeelTemperature { get; set; }
        public List<AirAndPollen> AirAndPollen { get; set; }
        public HalfDay Day { get; set; }
        public HalfDay Night { get; set; }
        public List<string> Sources { get; set; }
    }

    public class Sun
    {
        /// <summary>
        /// A null time in the answer is read as null; a plain DateTime would make Newtonsoft.Json
        /// throw on it.
        /// </summary>
        public DateTime? Rise { get; set; }
        public DateTime? Set { get; set; }
    }

    /// <summary>
    /// Moon reuses Rise and Set from Sun and adds only the phase text.
    /// </summary>
    public class Moon : Sun
    {
        public string Phase { get; set; }
    }

    public class TemperatureRange
    {
        /// <summary>
        /// Single values, not Measurements pairs: the request's metric flag decides their unit.
        /// </summary>
        public Measurement Minimum { get; set; }
        public Measurement Maximum { get; set; }
    }

    public class AirAndPollen
    {
        public string Name { get; set; }
        public string Category { get; set; }
    }

    public class HalfDay
    {
        /// <summary>
        /// Icon and both probabilities are nullable, so a missing value stays null instead of 0.
        /// </summary>
        public int? Icon { get; set; }
        public string ShortPhrase { get; set; }
        public int? PrecipitationProbability { get; set; }
        public int? ThunderstormProbability { get; set; }
        public Wind Wind { get; set; }
        public WindGust WindGust { get; set; }
        public Measurement Rain { get; set; }
        public Measurement Snow { get; set; }
        public Measurement Ice { get; set; }
    }

    public class Wind
    {
        public WindDirection Direction { get; set; }
        public Measurement Speed { get; set; }
    }

    public class WindGust
    {
        public Measurement Speed { get; set; }
    }

    /// <summary>
    /// One hour of an hourly forecast, in the unit system asked for.
    /// </summary>
    public class HourlyForecast
    {
        public DateTimeOffset DateTime { get; set; }
        /// <summary>
        /// Not nullable, unlike HalfDay.Icon, so a null icon here makes deserialization throw.
        /// </summary>
        public int WeatherIcon { get; set; }
        public string IconPhrase { get; set; }
        public Measurement Temperature { get; set; }
        public Measurement RealFeelTemperature { get; set; }
        public Measurement DewPoint { get; set; }
        public Wind Wind { get; set; }
        public WindGust WindGust { get; set; }
        public int? RelativeHumidity { get; set; }
        public string UVIndexText { get; set; }
        public int? PrecipitationProbability { get; set; }
        public int? ThunderstormProbability { get; set; }
        public Measurement Rain { get; set; }
        public Measurement Snow { get; set; }
        public Measurement Ice { get; set; }
    }

    /// <summary>
    /// Minute-by-minute precipitation for a point. The scalar values are read as text.
    /// </summary>
    public class MinuteCast
    {
        public MinuteCastPhrase Summary { get; set; }
        public List<MinuteCastSummary> Summaries { get; set; }
        public List<MinuteCastInterval> Intervals { get; set; }
    }

    public class MinuteCastPhrase
    {
        public string Phrase { get; set; }
        public string Phrase_60 { get; set; }
    }

    public class MinuteCastSummary
    {
        /// <summary>
        /// Newtonsoft.Json turns a JSON number such as 5 into the string "5" for these properties.
        /// </summary>
        public string StartMinute { get; set; }
        public string EndMinute { get; set; }
        public string CountMinute { get; set; }
        public string MinuteText { get; set; }
        public string MinutesText { get; set; }
    }

    public class MinuteCastInterval
    {
        public string StartDateTime { get; set; }
        public string StartEpochDateTime { get; set; }
        public string Minute { get; set; }
        public string Dbz { get; set; }
        public string ShortPhrase { get; set; }
        public string Threshold { get; set; }
        public MinuteCastColor Color { get; set; }
        public string PrecipitationType { get; set; }
    }

    public class MinuteCastColor
    {
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
        public string Hex { get; set; }
    }
}
