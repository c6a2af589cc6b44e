/*
 * Data shape for current weather conditions: a day/night flag, actual and feels-like temperatures
 * as Measurements, an optional icon number, a text description, and a list of photos, each holding
 * only a portrait link. All members are marked DataMember.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using GarroTo.Windows.Api.Models.Weather.Misc;
using Newtonsoft.Json;

namespace GarroTo.Windows.BackgroundTasks.Phone.Models
{
    public class Photo
    {
        [DataMember]
        public string PortraitLink { get; set; }
    }
    public class BackgroundCurrentConditionsModel
    {
        [DataMember]
        public bool IsDayTime { get; set; }

        [DataMember]
        public Measurements Temperature { get; set; }

        [DataMember]
        public int? WeatherIcon { get; set; }

        [DataMember]
        public Measurements RealFeelTemperature { get; set; }

        [DataMember]
        public string WeatherText { get; set; }

        [DataMember]
        public ObservableCollection<Photo> Photos { get; set; }
    }
}
