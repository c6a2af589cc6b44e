/*
 * A location as the app keeps it, with LocationModelComparer to match two of them by LocationId
 * alone, as with LINQ Distinct. The type, nickname, codes and latest temperature sit beside that
 * identity, so two models with the same id but different names still count as equal.
 */
using System.Collections.Generic;
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Models
{
    /// <summary>
    /// A saved or located place. Latitude and Longitude are display strings; the Raw pair holds
    /// the invariant values.
    /// </summary>
    public class LocationModel
    {
        public string LocationId { get; set; }
        public LocationType LocationType { get; set; }
        public string DisplayName { get; set; }
        public string Nickname { get; set; }
        public string FullName { get; set; }
        public string Address { get; set; }
        public string AdminCode { get; set; }
        public string AdminDisplay { get; set; }
        public string CountryCode { get; set; }
        public string PostalCode { get; set; }
        public string Latitude { get; set; }
        public string LatitudeRaw { get; set; }
        public string Longitude { get; set; }
        public string LongitudeRaw { get; set; }
        public double GmtOffSet { get; set; }
        public string DmaId { get; set; }
        public string VideoCode { get; set; }
        public string MapCode { get; set; }
        public string StationCode { get; set; }
        public bool HasMinuteCast { get; set; }
        public bool HasAlerts { get; set; }
        public bool IsPinnable { get; set; }
        public string CurrentConditionTemp { get; set; }
        public string CurrentConditionRealFeelTemp { get; set; }
        public string TempUnit { get; set; }
        public int CurrentConditionWeatherCode { get; set; }
        public string UpdatedAt { get; set; }
    }

    /// <summary>
    /// Two locations are the same place when their LocationId is the same.
    /// </summary>
    public class LocationModelComparer : IEqualityComparer<LocationModel>
    {
        public bool Equals(LocationModel x, LocationModel y)
        {
            // When either is null, they are equal only if both are null, so a null never matches a
            // real location and no property of a null is read.
            if (x == null || y == null)
                return x == y;

            return x.LocationId == y.LocationId;
        }

        public int GetHashCode(LocationModel obj)
        {
            // A null id hashes to 0, which agrees with Equals treating two null ids as equal.
            return obj.LocationId == null ? 0 : obj.LocationId.GetHashCode();
        }
    }
}
