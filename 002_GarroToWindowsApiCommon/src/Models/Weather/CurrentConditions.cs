/*
 * Types Newtonsoft.Json fills from a current-conditions answer: one CurrentConditions object holds
 * each reading as a Measurements pair of metric and imperial values, wind and gust as nested
 * objects, and photo links. The two JsonIgnore properties are skipped by the serializer in both
 * directions, so they hold only what is assigned after reading.
 */
using System;
using System.Collections.Generic;
using GarroTo.Windows.Api.Models.Weather.Misc;
using Newtonsoft.Json;

namespace GarroTo.Windows.Api.Models.Weather.CurrentConditions
{
    /// <summary>
    /// The current conditions of a location, with every reading in both unit systems.
    /// UpDateTime and LocationId are kept by the caller and are not sent by the API.
    /// </summary>
    public class CurrentConditions
    {
        public string WeatherText { get; set; }
        /// <summary>
        /// Nullable so a null or missing icon stays null instead of 0 or a read error; humidity and
        /// cloud cover follow the same rule.
        /// </summary>
        public int? WeatherIcon { get; set; }
        public bool IsDayTime { get; set; }
        public Measurements Temperature { get; set; }
        public Measurements RealFeelTemperature { get; set; }
        public int? RelativeHumidity { get; set; }
        public CurrentWind Wind { get; set; }
        public CurrentWindGust WindGust { get; set; }
        public string UVIndexText { get; set; }
        public Measurements Visibility { get; set; }
        public int? CloudCover { get; set; }
        public Measurements Pressure { get; set; }
        public PressureTendency PressureTendency { get; set; }
        public List<Photo> Photos { get; set; }

        /// <summary>
        /// A value under this name in the answer is never read in, and the property is left out if
        /// the object is serialized again.
        /// </summary>
        [JsonIgnore]
        public DateTime UpDateTime { get; set; }

        [JsonIgnore]
        public string LocationId { get; set; }
    }

    public class CurrentWind
    {
        public WindDirection Direction { get; set; }
        public Measurements Speed { get; set; }
    }

    public class CurrentWindGust
    {
        public Measurements Speed { get; set; }
    }

    public class PressureTendency
    {
        public string LocalizedText { get; set; }
        public string Code { get; set; }
    }

    public class Photo
    {
        public string PortraitLink { get; set; }
    }
}
