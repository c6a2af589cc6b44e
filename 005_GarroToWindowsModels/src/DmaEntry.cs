/*
 * A serializable market entry that pairs a numeric market ID with two strings, and only members
 * marked DataMember take part in data-contract serialization.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace GarroTo.Windows.Models
{
    [DataContract]
    public class DmaEntry
    {
        [DataMember]
        public int MarketID { get; set; }

        [DataMember]
        public string MobileLogo { get; set; }

        [DataMember]
        public string MobileUrl { get; set; }

        /// <summary>
        /// Shallow-copies all three members from another entry, and a null argument throws
        /// NullReferenceException.
        /// </summary>
        public DmaEntry(DmaEntry entry)
        {
            MarketID = entry.MarketID;
            MobileLogo = entry.MobileLogo;
            MobileUrl = entry.MobileUrl;
        }

        public DmaEntry()
        {

        }
    }
}
