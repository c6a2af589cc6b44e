/*
 * Shapes of an alerts answer that Newtonsoft.Json fills: each Alert keeps its description as
 * LocalizedText and a list of AlertArea entries, each with its own start and end times and text.
 */
using System;
using System.Collections.Generic;
using GarroTo.Windows.Api.Models.Weather.Misc;
using Newtonsoft.Json;

namespace GarroTo.Windows.Api.Models.Weather.Alerts
{
    /// <summary>
    /// A weather alert for a location, with the areas it covers.
    /// </summary>
    public class Alert
    {
        /// <summary>
        /// The attribute ties this property to the JSON name AlertID, so the C# name can change
        /// without breaking reading.
        /// </summary>
        [JsonProperty("AlertID")]
        public int AlertId { get; set; }
        public string CountryCode { get; set; }
        public string Source { get; set; }
        public string Type { get; set; }
        public int Priority { get; set; }
        public LocalizedText Description { get; set; }
        public List<AlertArea> Area { get; set; }
    }

    public class AlertArea
    {
        public string Name { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public LocalizedText LastAction { get; set; }
        public string Text { get; set; }
    }
}
