namespace GarroTo.Windows.Api.Models.Location
{
    /// <summary>
    /// A location as a search lists it: key, name, country and administrative area.
    /// </summary>
    public class LocationBase
    {
        public string Key { get; set; }
        public string LocalizedName { get; set; }
        public Region Country { get; set; }
        public Region AdministrativeArea { get; set; }
    }

    /// <summary>
    /// A location with its position, time zone and the codes the app keeps for it.
    /// </summary>
    public class LocationDetail : LocationBase
    {
        public string EnglishName { get; set; }
        public string PrimaryPostalCode { get; set; }
        public Position GeoPosition { get; set; }
        public LocationTimeZone TimeZone { get; set; }
        public Details Details { get; set; }
    }

    public class Region
    {
        public string ID { get; set; }
        public string LocalizedName { get; set; }
    }

    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class LocationTimeZone
    {
        public double GmtOffset { get; set; }
    }

    public class Details
    {
        public string CanonicalLocationKey { get; set; }
        public string StationCode { get; set; }
        public string Satellite { get; set; }
        public string NXState { get; set; }
        public string VideoCode { get; set; }
        public Dma DMA { get; set; }
    }

    public class Dma
    {
        public string ID { get; set; }
    }
}
