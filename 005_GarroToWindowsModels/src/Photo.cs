/*
 * Holds a single portrait link string, the only member of this type.
 */
using System;
using System.Runtime.Serialization;

namespace GarroTo.Windows.Models
{
    public class Photo
    {
        [DataMember]
        public String PortraitLink { get; set; }
    }
}
