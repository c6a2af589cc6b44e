/*
 * Wraps one location lookup provider and turns its responses into observable collections of
 * LocationModel for binding. The constructor creates the provider once with a fixed key, URL,
 * version "v1" and "en-us", and every query method shares it, so a language set through
 * SetLanguageCode applies to all later lookups. Each search awaits the provider and passes the
 * result to a mapper: autocomplete results (LocationBase) carry only names and keys, while
 * detailed results (LocationDetail) also fill coordinates, time zone and regional codes. Lookup by
 * key builds its single model inline, and a null response gives an empty collection rather than
 * null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using GarroTo.Windows.Api.Services.Location;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Models;
using GarroTo.Windows.Api.Models.Location;

namespace GarroTo.Windows.Services
{
    public class LocationDataService: ILocationDataService
    {
        private const string ApiUrl = "http://api.forecast.example/";
        private const string ApiKey = "YOUR_API_KEY";

        /// <summary>
        /// Public field that every method here goes through, so replacing it changes the backend
        /// for all lookups.
        /// </summary>
        public LocationServiceProvider CityServiceProvider;

        public LocationDataService()
        {
            CityServiceProvider = new LocationServiceProvider(ApiKey, ApiUrl, "v1", "en-us");
            // The language is "en-us" both at construction and here, so results start in US
            // English until SetLanguageCode is called.
            CityServiceProvider.SetLanguageCode("en-us");
        }

        public void SetLanguageCode(string languageCode)
        {
            CityServiceProvider.SetLanguageCode(languageCode);
        }

        public async Task<ObservableCollection<LocationModel>> GetLocationsByIpAddress(string query)
        {
            var response = await CityServiceProvider.FindLocationsByIpAddress();
            
            // The detailed mapper is used, so each returned model carries coordinates, GMT offset
            // and regional codes.
            return MapCityDataDetailed(response);
        }

        public async Task<ObservableCollection<LocationModel>> GetLocationsByAutoCompleteText(string query)
        {
            var response = await CityServiceProvider.FindLocationsAutoCompleteText(query);

            // Autocomplete results are LocationBase, so the lighter mapper is used and coordinates
            // stay empty strings with GmtOffSet 0.
            return MapCityData(response);
        }

        public async Task<ObservableCollection<LocationModel>> GetLocationsByText(string query)
        {
            var response = await CityServiceProvider.FindLocationsDetailedByText(query);

            return MapCityDataDetailed(response);
        }

        public async Task<ObservableCollection<LocationModel>> GetLocationsByLatLon(double latitude, double longitude)
        {
            var response = await CityServiceProvider.FindLocationsByLatLon(latitude, longitude);

            return MapCityDataDetailed(response);
        }

        public async Task<ObservableCollection<LocationModel>> GetLocationsByLocationKey(string key)
        {
            var result = new ObservableCollection<LocationModel>();
            var response = await CityServiceProvider.FindLocationDetailByKey(key);

            // Callers can bind the result directly, since a missing location yields an empty
            // collection, not null.
            if (response == null) return result;
            
            // DMA is optional in the response; without it DmaId stays an empty string instead of
            // null.
            var dmaid = "";
            if (response.Details.DMA != null)
            {
                dmaid = response.Details.DMA.ID;
            }

            // Names fall back to EnglishName when LocalizedName is null or empty. Coordinates are
            // parsed and re-formatted with the invariant culture, so 47.6 stays "47.6" instead of
            // "47,6" under a comma-decimal locale. MapCode takes NXState for a US country ID in
            // any letter case, otherwise Satellite. AdminDisplay joins IDs here, e.g. "WA, US".
            var locationModel = new LocationModel
                {
                    DisplayName = !string.IsNullOrEmpty(response.LocalizedName)
                                               ? response.LocalizedName
                                               : response.EnglishName,
                    Nickname = !string.IsNullOrEmpty(response.LocalizedName)
                                               ? response.LocalizedName
                                               : response.EnglishName,
                    LocationId = response.Key,
                    Latitude = Convert.ToDouble(response.GeoPosition.Latitude, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
                    Longitude = Convert.ToDouble(response.GeoPosition.Longitude, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
                    GmtOffSet = (double)response.TimeZone.GmtOffset,
                    DmaId = dmaid,
                    VideoCode = response.Details.VideoCode,
                    MapCode = response.Country.ID.ToLower().Equals("us") ? response.Details.NXState : response.Details.Satellite,
                    StationCode = response.Details.StationCode,
                    CountryCode = response.Country.ID,
                    PostalCode = response.PrimaryPostalCode,
                    AdminCode = response.AdministrativeArea.ID,
                    AdminDisplay = response.AdministrativeArea.ID + ", " + response.Country.ID
                };

            var city = locationModel;
            // Exact match on "US": US entries read "Seattle, WA", others read "Paris, France
            // (Ile-de-France)" from the localized country and area names.
            if (response.Country.ID == "US")
            {
                city.FullName = (!string.IsNullOrEmpty(response.LocalizedName)
                                               ? response.LocalizedName
                                               : response.EnglishName) + ", " + response.AdministrativeArea.ID;
            }
            else
            {
                city.FullName = (!string.IsNullOrEmpty(response.LocalizedName)
                                               ? response.LocalizedName
                                               : response.EnglishName) + ", " + response.Country.LocalizedName + " (" +
                                                 response.AdministrativeArea.LocalizedName + ")";
            }

            // A found response always produces exactly one item.
            result.Add(city);
            
            return result;
        }

        #region privat methods

        /// <summary>
        /// Maps autocomplete results into models that carry only display name, key and full name,
        /// for quick suggestion lists.
        /// </summary>
        private static ObservableCollection<LocationModel> MapCityData(IEnumerable<LocationBase> cities)
        {
            var result = new ObservableCollection<LocationModel>();

            // A null sequence gives an empty collection, so callers never receive null.
            if (cities == null)
            {
                return result;
            }

            foreach (LocationBase obj in cities)
            {
                // Only name and key come from the response; the remaining fields get empty or zero
                // values because this result type has no such data.
                var city = new LocationModel
                {
                    DisplayName = obj.LocalizedName,
                    LocationId = obj.Key,
                    Latitude = "",
                    Longitude = "",
                    GmtOffSet = 0,
                    DmaId = "",
                    VideoCode = ""
                };

                // Same full-name format as the key lookup, e.g. "Seattle, WA" for US and "Paris,
                // France (Ile-de-France)" otherwise, but without an EnglishName fallback.
                if (obj.Country.ID == "US")
                {
                    city.FullName = obj.LocalizedName + ", " + obj.AdministrativeArea.ID;
                }
                else
                {
                    city.FullName = obj.LocalizedName + ", " + obj.Country.LocalizedName + " (" +
                                    obj.AdministrativeArea.LocalizedName + ")";
                }

                result.Add(city);
            }
            return result;
        }

        /// <summary>
        /// Maps detailed search results into fully populated models, using the canonical location
        /// key as the ID.
        /// </summary>
        private static ObservableCollection<LocationModel> MapCityDataDetailed(IEnumerable<LocationDetail> cities)
        {
            var result = new ObservableCollection<LocationModel>();

            // A null sequence gives an empty collection, so callers never receive null.
            if (cities == null)
            {
                return result;
            }

            foreach (LocationDetail obj in cities)
            {
                var dmaid = "";
                if (obj.Details.DMA != null)
                {
                    dmaid = obj.Details.DMA.ID;
                }

                // The fallback to EnglishName happens only when LocalizedName equals the empty
                // string. FullName set here is replaced below by the country-specific format.
                // AdminDisplay uses localized names, e.g. "Washington, United States", unlike the
                // ID-based form in the key lookup.
                var city = new LocationModel
                           {
                               DisplayName = obj.LocalizedName == "" ? obj.EnglishName : obj.LocalizedName,
                               FullName = obj.LocalizedName == "" ? obj.EnglishName : obj.LocalizedName,
                               Nickname = obj.LocalizedName == "" ? obj.EnglishName : obj.LocalizedName,
                               LocationId = obj.Details.CanonicalLocationKey,
                               Latitude =
                                   Convert.ToDouble(obj.GeoPosition.Latitude, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
                               Longitude =
                                   Convert.ToDouble(obj.GeoPosition.Longitude, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
                               GmtOffSet = (double)obj.TimeZone.GmtOffset,
                               DmaId = dmaid,
                               VideoCode = obj.Details.VideoCode,
                               MapCode = obj.Country.ID.ToLower().Equals("us") ? obj.Details.NXState : obj.Details.Satellite,
                               StationCode = obj.Details.StationCode,
                               CountryCode = obj.Country.ID,
                               PostalCode = obj.PrimaryPostalCode,
                               AdminCode = obj.AdministrativeArea.ID,
                               AdminDisplay = obj.AdministrativeArea.LocalizedName+", "+obj.Country.LocalizedName
                           };


                if (city.LocationId.Contains("PC"))
                {
                    city.LocationId = obj.Details.CanonicalLocationKey;
                }
                
                // US entries read "Seattle, WA"; others read "Paris, France (Ile-de-France)", each
                // starting with EnglishName when LocalizedName is empty.
                if (obj.Country.ID == "US")
                {
                    city.FullName = obj.LocalizedName == "" ? obj.EnglishName + ", " + obj.AdministrativeArea.ID : obj.LocalizedName + ", " + obj.AdministrativeArea.ID ;
                }
                else
                {
                    city.FullName = obj.LocalizedName == "" ? obj.EnglishName + ", " + obj.Country.LocalizedName + " (" + obj.AdministrativeArea.LocalizedName + ")" :obj.LocalizedName  + ", " + obj.Country.LocalizedName + " (" + obj.AdministrativeArea.LocalizedName + ")";
                }
                
                // Models keep the provider's result order.
                result.Add(city);
            }

            return result;
        }



        #endregion
    }
}
