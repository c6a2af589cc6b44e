/*
 * Mirrors a geocoding response as nested arrays, from the response to resource sets to resources,
 * and a point keeps its coordinates as strings.
 */
namespace GarroTo.Windows.Models
{
    public class ResourceSet
    {
        public int estimatedTotal { get; set; }
        public Resource[] resources { get; set; }
    }

    public class Point
    {
        public string[] coordinates { get; set; }
    }

    public class BingGeoCodeLocationApiResponseModel
    {
        public ResourceSet[] resourceSets { get; set; }
    }
}
