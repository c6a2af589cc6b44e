// Stands in for System.Device.Location (the phone's System.Device assembly): GeoCoordinate.
namespace System.Device.Location
{
    public class GeoCoordinate
    {
        public GeoCoordinate(double latitude, double longitude)
        {
        }
    }
}
