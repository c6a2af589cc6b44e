/*
 * Describes a map layer for serialization through its valid time, level count, URL and frame list.
 */
using System;
using System.Runtime.Serialization;
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Models
{
    [DataContract]
    public class MapDefinition
    {
        public MapDefinition()
        {
        }
        /// <summary>
        /// Both the XML and the data-contract serializers skip Type, so after deserializing it
        /// reads as its default value.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore ]
        [IgnoreDataMember]
        public MapTileLayerType Type { get; set; }
        [DataMember]
        public DateTime ValidTime { get; set; }
        [DataMember]
        public int MaxLevels { get; set; }
        [DataMember]
        public String Url { get; set; }
        [DataMember]
        public String[] Frames { get; set; }
    }
}
