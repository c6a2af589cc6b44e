/*
 * A named place with latitude and longitude kept as unparsed strings.
 */
namespace GarroTo.Windows.Models
{
    public class GeoLocationModel
    {
        public string Name { get; set; }
        public string Lat { get; set; }
        public string Lon { get; set; }
    }
}
