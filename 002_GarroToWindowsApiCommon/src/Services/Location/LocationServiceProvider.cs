/*
 * Each search passes the service name "locations", a path and extra query text to
 * ServiceProviderBase.GetAsync, which adds the key and language. The text and position searches,
 * the IP lookup and the key lookup ask for details and return LocationDetail; autocomplete returns
 * the lighter LocationBase. The key lookup returns one object rather than a list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using GarroTo.Windows.Api.Models.Location;

namespace GarroTo.Windows.Api.Services.Location
{
    /// <summary>
    /// Location searches of the GarroTo API: by text, by autocomplete, by position, by the
    /// caller's IP address, and one location by its key.
    /// </summary>
    public class LocationServiceProvider : ServiceProviderBase
    {
        public LocationServiceProvider(string apiKey, string apiUrl, string apiVersion, string languageCode)
            : base(apiKey, apiUrl, apiVersion, languageCode)
        {
        }

        public async Task<IEnumerable<LocationDetail>> FindLocationsByIpAddress()
        {
            return await GetAsync<List<LocationDetail>>("locations", "cities/ipaddress.json", "&details=true");
        }

        public async Task<IEnumerable<LocationBase>> FindLocationsAutoCompleteText(string query)
        {
            // Escaping keeps spaces or an & in the user's text from breaking the query: "new york"
            // is sent as new%20york.
            return await GetAsync<List<LocationBase>>("locations", "cities/autocomplete.json", "&q=" + Uri.EscapeDataString(query));
        }

        public async Task<IEnumerable<LocationDetail>> FindLocationsDetailedByText(string query)
        {
            return await GetAsync<List<LocationDetail>>("locations", "search.json", "&details=true&q=" + Uri.EscapeDataString(query));
        }

        public async Task<IEnumerable<LocationDetail>> FindLocationsByLatLon(double latitude, double longitude)
        {
            // InvariantCulture always writes a dot, so 47.6 and -122.3 become "47.6,-122.3" even
            // where the culture uses a decimal comma.
            var q = latitude.ToString(CultureInfo.InvariantCulture) + "," + longitude.ToString(CultureInfo.InvariantCulture);
            return await GetAsync<List<LocationDetail>>("locations", "cities/geoposition/search.json", "&details=true&q=" + q);
        }

        /// <summary>
        /// Null when the key is unknown.
        /// </summary>
        public Task<LocationDetail> FindLocationDetailByKey(string key)
        {
            return GetAsync<LocationDetail>("locations", key + ".json", "&details=true");
        }
    }
}
