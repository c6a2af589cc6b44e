/*
 * Converts between coordinates, free-text addresses and lists of places through a REST location
 * endpoint, and reads each JSON reply into BingGeoCodeLocationApiResponseModel. Each async method
 * builds its URL from the base endpoint, a path segment and a key parameter, then fetches with
 * gzip and deflate decompression enabled. Each async method catches every exception. On failure,
 * the two string methods return an empty string and GetLocationsFromQueryAsync returns null, so
 * callers check those values instead of catching. GetStreetAddress works synchronously on a JSON
 * text held inside the method.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Models;
using Newtonsoft.Json;

namespace GarroTo.Windows.Services
{
    public class BingMapsGeoCodeService : IGeoCodeService
    {
        private const string GeoCodeServiceUrl = "http://dev.virtualearth.net/REST/v1/Locations/";
        private const string ApiKey = "YOUR_BING_MAPS_KEY";

        public string GetStreetAddress(string latLonPair)
        {
            const string json = @"{
	""authenticationResultCode"": ""ValidCredentials"",
	""brandLogoUri"": ""http://dev.virtualearth.net/Branding/logo_powered_by.png"",
	""copyright"": ""Copyright © 2014 Microsoft and its suppliers. All rights reserved. This API cannot be accessed and the content and any results may not be used, reproduced or transmitted in any manner without express written permission from Microsoft Corporation."",
	""resourceSets"": [{
		""estimatedTotal"": 1,
		""resources"": [{
			""__type"": ""Location:http://schemas.microsoft.com/search/local/ws/rest/v1"",
			""bbox"": [40.786137282429323, -77.8668021776673, 40.793862717570676, -77.8531978223327],
			""name"": ""100 Main St, Springfield, PA 00000"",
			""point"": {
				""type"": ""Point"",
				""coordinates"": [40.79, -77.86]
			},
			""address"": {
				""addressLine"": ""100 Main St"",
				""adminDistrict"": ""PA"",
				""adminDistrict2"": ""Example Co."",
				""countryRegion"": ""United States"",
				""formattedAddress"": ""100 Main St, Springfield, PA 00000"",
				""locality"": ""Springfield"",
				""postalCode"": ""00000""
			},
			""confidence"": ""Medium"",
			""entityType"": ""Address"",
			""geocodePoints"": [{
				""type"": ""Point"",
				""coordinates"": [40.79, -77.86],
				""calculationMethod"": ""Interpolation"",
				""usageTypes"": [""Display"", ""Route""]
			}],
			""matchCodes"": [""Good""]
		}]
	}],
	""statusCode"": 200,
	""statusDescription"": ""OK"",
	""traceId"": ""b07694c1d32487fa8f186a231f4ba32|BN20121762|02.00.151.2000|BN2SCH020171458, BN2SCH020181462""
}";

            var response = JsonConvert.DeserializeObject<BingGeoCodeLocationApiResponseModel>(json);


            // The empty string is returned when there are no resource sets or the first set has no
            // resources. This check keeps the indexing on the return line from throwing.
            if (!response.resourceSets.Any() || !response.resourceSets[0].resources.Any())
            {
                return "";
            }

            return response.resourceSets[0].resources[0].name;
        }

        public async Task<string> GetStreetAddressAsync(string latLonPair)
        {
            string address;
            try
            {
                // latLonPair goes into the path without escaping, unlike the query text in the two
                // methods below. Only the address entity type is requested.
                var uri =
                    new Uri(GeoCodeServiceUrl + latLonPair +
                            "?includeEntityTypes=Address&key=" + ApiKey);

                var handler = new HttpClientHandler {AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate};
                var httpClient = new HttpClient(handler);
                var httpResponse = await httpClient.GetStringAsync(uri);

                var json = httpResponse;

                var response = JsonConvert.DeserializeObject<BingGeoCodeLocationApiResponseModel>(json);
                // Applies the same rule as GetStreetAddress: the name of the first resource of the
                // first set, or an empty string when either is missing.
                address = response.resourceSets.Any() && response.resourceSets[0].resources.Any()
                    ? response.resourceSets[0].resources[0].name
                    : "";
             }
            catch (HttpRequestException)
            {
                address = "";
            }
            catch (Exception)
            {
                address = "";
            }

            return address;
        }

        public async Task<string> GetLatLonFromAddressAsync(string query)
        {
            try
            {
                // Uri.EscapeDataString percent-encodes the free text. For example, "Main St,
                // Springfield" becomes "Main%20St%2C%20Springfield" in the path. Up to ten matches
                // are requested.
                var uri =
                   new Uri(GeoCodeServiceUrl + Uri.EscapeDataString(query) +
                           "?maxResults=10&key=" + ApiKey);

                var handler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate };
                var httpClient = new HttpClient(handler);
                var httpResponse = await httpClient.GetStringAsync(uri);

                var json = httpResponse;

                var response = JsonConvert.DeserializeObject<BingGeoCodeLocationApiResponseModel>(json);

                // Only the first resource is used. Its two point coordinates are joined with a
                // comma, so [40.79, -77.86] becomes "40.79,-77.86". When the reply has no
                // resource, the indexing throws and the general catch turns that into an empty
                // string.
                var firstResult = response.resourceSets[0].resources[0].point.coordinates[0] + "," +
                                  response.resourceSets[0].resources[0].point.coordinates[1];

                return firstResult;
            }
            catch (HttpRequestException)
            {
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// A null return means the request or parsing failed. An empty collection means the reply
        /// contained no resource sets.
        /// </summary>
        public async Task<ObservableCollection<ResourceSet>> GetLocationsFromQueryAsync(string query)
        {
            try
            {
                var uri =
                   new Uri(GeoCodeServiceUrl + Uri.EscapeDataString(query) +
                           "?maxResults=10&key=" + ApiKey);

                var handler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate };
                var httpClient = new HttpClient(handler);
                var httpResponse = await httpClient.GetStringAsync(uri);

                var json = httpResponse;

                var response = JsonConvert.DeserializeObject<BingGeoCodeLocationApiResponseModel>(json);

                var collection = new ObservableCollection<ResourceSet>();

                // Each resource set becomes a new ResourceSet that carries its estimatedTotal and
                // resources. The order of the reply is kept.
                foreach (var result in response.resourceSets)
                {
                    var detail = new ResourceSet
                    {
                        estimatedTotal = result.estimatedTotal,
                        resources = result.resources
                    };

                    collection.Add(detail);
                }

                return collection;
            }
            catch (HttpRequestException)
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
