/*
 * Property bags for one geocoding result, keeping the response's lower-case names so they match
 * the JSON directly. Address holds the parts as separate strings and a formatted whole.
 */
namespace GarroTo.Windows.Models
{
    /// <summary>
    /// A geocoding result; lower-case names mirror the response's fields.
    /// </summary>
    public class Resource
    {
        public string name { get; set; }
        public Point point { get; set; }
        public Address address { get; set; }
    }

    public class Address
    {
        public string addressLine { get; set; }
        public string adminDistrict { get; set; }
        public string countryRegion { get; set; }
        public string formattedAddress { get; set; }
        public string locality { get; set; }
        public string postalCode { get; set; }
    }
}
