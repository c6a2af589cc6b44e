using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GarroTo.Windows.Api.Models.Location;
using GarroTo.Windows.Api.Services;
using GarroTo.Windows.Api.Services.Location;
using GarroTo.Windows.Models;

namespace GarroTo.Windows.BackgroundTasks.Phone.Services
{
    /// <summary>
    /// A service that manages location data.
    /// </summary>
    public class LocationDataService
    {
        // The GarroTo API settings.
        private const string ApiVersion = "v1";
        private const string ApiUrl = "http://api.weather.example/";
        private const string ApiKey = "YOUR_API_KEY";

        /// <summary>
        /// Gets or sets the provider for requesting location data.
        /// </summary>
        public LocationServiceProvider CityServiceProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationDataService"/> class.
        /// </summary>
        public LocationDataService()
        {
            // Setup city location service.
            CityServiceProvider = new LocationServiceProvider(ApiKey, ApiUrl, ApiVersion, "en-us");
            // The provider starts with "en-us" until SetLanguageCode is called.
            CityServiceProvider.SetLanguageCode("en-us");
        }

        /// <summary>
        /// Sets the language code on all providers.
        /// </summary>
        /// <param name="languageCode">The language code to set.</param>
        public void SetLanguageCode(string languageCode)
        {
            // This affects only requests made after the call; records already mapped keep their
            // names.
            CityServiceProvider.SetLanguageCode(languageCode);
        }

        /// <summary>
        /// Returns a list of LocationCities based on the current IP address
        /// </summary>
        /// <returns></returns>
        public async Task<ObservableCollection<LocationModel>> GetLocationsByIpAddress(string query)
        {
            // Exceptions from the provider reach the caller unchanged, with their original stack
            // trace.
            try
            {
                return MapCityDataDetailed(await CityServiceProvider.FindLocationsByIpAddress());
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns a list of LocationCities based on the query passed in
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns></returns>
        public async Task<ObservableCollection<LocationModel>> GetLocationsByAutoCompleteText(string query)
        {
            // Provider failures propagate to the caller unchanged.
            try
            {
                return MapCityData(await CityServiceProvider.FindLocationsAutoCompleteText(query));
            }

            catch (Exception)
            {
                throw;
            }          
        }
        
        /// <summary>
        /// Returns a list of LocationCities based on the query passed in
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns></returns>
        public async Task<ObservableCollection<LocationModel>> GetLocationsByText(string query)
        {
            // Provider failures propagate to the caller unchanged.
            try
            {
                return MapCityDataDetailed(await CityServiceProvider.FindLocationsDetailedByText(query));
            }

            catch (Exception)
            {
                throw;
            }  
        }

        /// <summary>
        /// Gets a list of locations given a latitude and a longitude.
        /// </summary>
        /// <param name="latitude">The latitude.</param>
        /// <param name="longitude">The longitude.</param>
        /// <returns></returns>
        public async Task<ObservableCollection<LocationModel>> GetLocationsByLatLon(double latitude, double longitude)
        {
            // Provider failures propagate to the caller unchanged.
            try
            {
                return MapCityDataDetailed(await CityServiceProvider.FindLocationsByLatLon(latitude, longitude));
            }
            catch (Exception)
            {
                throw;

            }
        }

        /// <summary>
        /// Gets a list of locations given a LocationKey.
        /// </summary>
        /// <param name="key">A LocationKey</param>
        /// <returns></returns>
        public async Task<ObservableCollection<LocationModel>> GetLocationsByLocationKey(string key)
        {
            // Created before the lookup so the empty and the found cases return the same
            // collection type.
            var locations = new ObservableCollection<LocationModel>();

            try
            {
                var value = await CityServiceProvider.FindLocationDetailByKey(key);
                // A key with no match gives an empty collection; a found key always gives exactly
                // one entry.
                if (value == null)
                {
                    return locations;
                }
                // Stays an empty string when the result has no DMA entry.
                var dmaCode = "";
                if (value.Details.DMA != null) //may be null if dma not covered by nielson
                {
                    dmaCode = value.Details.DMA.ID;
                }
                // For keys looked up directly, the country check for MapCode ignores case but the
                // FullName check needs exactly "US". AdminDisplay is built from the codes, e.g.
                // "WA, US", not localized names.
                var temp = new LocationModel
                {
                    DisplayName = !string.IsNullOrEmpty(value.LocalizedName) ? value.LocalizedName : value.EnglishName,
                    Nickname = !string.IsNullOrEmpty(value.LocalizedName) ? value.LocalizedName : value.EnglishName,
                    LocationId = value.Key,
                    Latitude = Convert.ToDouble(value.GeoPosition.Latitude, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
                    Longitude = Convert.ToDouble(value.GeoPosition.Longitude, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
                    GmtOffSet = (double)value.TimeZone.GmtOffset,
                    DmaId = dmaCode,
                    VideoCode = value.Details.VideoCode,
                    MapCode = value.Country.ID.ToLower().Equals("us") ? value.Details.NXState : value.Details.Satellite,
                    StationCode = value.Details.StationCode,
                    CountryCode = value.Country.ID,
                    PostalCode = value.PrimaryPostalCode,
                    AdminCode = value.AdministrativeArea.ID,
                    AdminDisplay = value.AdministrativeArea.ID + ", " + value.Country.ID,
                };

                // The match is case-sensitive, unlike the MapCode check in the initializer above.
                if (value.Country.ID == "US")
                {
                    // The name falls back to the English name when no localized name exists; the
                    // two mapping methods below use only the localized name.
                    temp.FullName = (!string.IsNullOrEmpty(value.LocalizedName) ? value.LocalizedName : value.EnglishName) + ", " + value.AdministrativeArea.ID;
                }
                else
                {
                    temp.FullName = (!string.IsNullOrEmpty(value.LocalizedName) ? value.LocalizedName : value.EnglishName) + ", " + value.Country.LocalizedName + " (" + value.AdministrativeArea.LocalizedName + ")";
                }

                locations.Add(temp);
            }
            catch (Exception)
            {
                throw;
            }

            return locations;
        }

        /// <summary>
        /// Parses data returned from the weather api into an easier to use location object
        /// </summary>
        /// <param name="cities">List of LocationBase objects</param>
        /// <returns></returns>
        private ObservableCollection<LocationModel> MapCityData(IEnumerable<LocationBase> cities)
        {
            var locationCity = new ObservableCollection<LocationModel>();
            // A null result gives an empty collection, so callers can bind or count without a null
            // check.
            if (cities == null)
            {
                return locationCity;
            }
            foreach (LocationBase city in cities)
            {
                // Autocomplete results carry no position or time zone. Latitude and Longitude are
                // empty strings and GmtOffSet is 0, so these records are only for picking a place.
                // Nickname, MapCode, StationCode, CountryCode, PostalCode and the admin fields
                // keep their defaults.
                var temp = new LocationModel
                {
                    DisplayName = city.LocalizedName,
                    LocationId = city.Key,
                    Latitude = "",
                    Longitude = "",
                    GmtOffSet = 0,
                    DmaId = "",
                    VideoCode = "",
                };

                // For example, a US city gives "Springfield, IL", and any other gives "Lyon,
                // France (Auvergne-Rhône-Alpes)".
                if (city.Country.ID == "US") // don't show full state name for US cities
                {
                    temp.FullName = city.LocalizedName + ", " + city.AdministrativeArea.ID;
                }
                else
                {
                    temp.FullName = city.LocalizedName + ", " + city.Country.LocalizedName + " (" +
                                    city.AdministrativeArea.LocalizedName + ")";
                }

                locationCity.Add(temp);
            }


            return locationCity;
        }

        /// <summary>
        /// Parses data returned from the weather api into an easier to use location object
        /// </summary>
        /// <param name="cities">List of LocationDetail</param>
        /// <returns></returns>
        private static ObservableCollection<LocationModel> MapCityDataDetailed(
            IEnumerable<LocationDetail> cities)
        {
            var locationCity = new ObservableCollection<LocationModel>();
            // A null result gives an empty collection rather than null.
            if (cities == null)
            {
                return locationCity;
            }
            foreach (LocationDetail city in cities)
            {
                // DmaId stays an empty string, never null, when the result has no DMA entry.
                var dmaCode = "";
                if (city.Details.DMA != null) //may be null if dma not covered by nielson
                {
                    dmaCode = city.Details.DMA.ID;
                }
                // MapCode compares the country case-insensitively, while the FullName check below
                // needs exactly "US". AdminDisplay here uses localized region and country names,
                // not the codes used by GetLocationsByLocationKey.
                var temp = new LocationModel
                {
                    DisplayName = city.LocalizedName,
                    Nickname = city.LocalizedName,
                    LocationId = city.Key,
                    Latitude = Convert.ToDouble(city.GeoPosition.Latitude, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
                    Longitude = Convert.ToDouble(city.GeoPosition.Longitude, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
                    GmtOffSet = (double)city.TimeZone.GmtOffset,
                    DmaId = dmaCode,
                    VideoCode = city.Details.VideoCode,
                    MapCode =
                        city.Country.ID.ToLower().Equals("us")
                            ? city.Details.NXState
                            : city.Details.Satellite,
                    StationCode = city.Details.StationCode,
                    CountryCode = city.Country.ID,
                    PostalCode = city.PrimaryPostalCode,
                    AdminCode = city.AdministrativeArea.ID,
                    AdminDisplay = city.AdministrativeArea.LocalizedName + ", " + city.Country.LocalizedName,
                };

                //check if this is a zip, and if so use the canonical location key as the location key
                if (temp.LocationId.Contains("PC"))
                {
                    // Any key containing "PC" anywhere is replaced with the canonical key, so a
                    // postal-code match is stored under the same id as the place it resolves to.
                    temp.LocationId = city.Details.CanonicalLocationKey;
                }

                // Same naming rule as the autocomplete mapping, so a place reads the same
                // whichever search found it.
                if (city.Country.ID == "US") // don't show full state name for US cities
                {
                    temp.FullName = city.LocalizedName + ", " + city.AdministrativeArea.ID;
                }
                else
                {
                    temp.FullName = city.LocalizedName + ", " + city.Country.LocalizedName + " (" +
                                    city.AdministrativeArea.LocalizedName + ")";
                }

                locationCity.Add(temp);
            }


            return locationCity;
        }
    }
}
