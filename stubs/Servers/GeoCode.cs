// Stand-in for the Bing Maps REST Locations API (dev.virtualearth.net), which BingMapsGeoCodeService
// calls. A "lat,lon" path is a reverse geocode: it answers the street address nearest that point
// (within MaxAddressKm) from data.json's "addresses". Any other path is an address search: it
// answers the addresses whose formatted text holds every word of the query, at most maxResults.
// The response has the shape of the sample in BingMapsGeoCodeService.cs.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace GarroTo.Stubs.Servers
{
    public static partial class StubServer
    {
        private const double MaxAddressKm = 25;

        static partial void MapGeoCode(WebApplication app)
        {
            app.MapGet("/REST/v1/Locations/{query}", (HttpContext ctx, string query) =>
            {
                var addresses = ((JArray)Data["addresses"]).Cast<JObject>();
                var point = Regex.Match(query, @"^\s*(-?\d+(?:\.\d+)?)\s*,\s*(-?\d+(?:\.\d+)?)\s*$");
                JObject[] found;
                if (point.Success)
                {
                    double lat = double.Parse(point.Groups[1].Value, CultureInfo.InvariantCulture);
                    double lon = double.Parse(point.Groups[2].Value, CultureInfo.InvariantCulture);
                    found = addresses
                        .Select(a => new { a, km = DistanceKm(lat, lon, (double)a["lat"], (double)a["lon"]) })
                        .Where(x => x.km <= MaxAddressKm)
                        .OrderBy(x => x.km)
                        .Take(1)
                        .Select(x => x.a)
                        .ToArray();
                }
                else
                {
                    int max;
                    if (!int.TryParse(ctx.Request.Query["maxResults"], out max))
                    {
                        max = 5;
                    }
                    // Any mark but an apostrophe parts words, so a '?' or '#' of the search is no part of one.
                    var words = Regex.Split(query, @"[^\w']+").Where(w => w.Length > 0).ToArray();
                    found = addresses
                        .Where(a => words.All(w => AddressName(a).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
                        .Take(max)
                        .ToArray();
                }

                var response = new JObject(
                    new JProperty("authenticationResultCode", "ValidCredentials"),
                    new JProperty("resourceSets", new JArray(new JObject(
                        new JProperty("estimatedTotal", found.Length),
                        new JProperty("resources", new JArray(found.Select(AddressResource)))))),
                    new JProperty("statusCode", 200),
                    new JProperty("statusDescription", "OK"));
                return Results.Text(response.ToString(), "application/json");
            }).RequireHost("dev.virtualearth.net");
        }

        private static string AddressName(JObject a)
        {
            return a["addressLine"] + ", " + a["locality"] + ", " + a["adminDistrict"] + " " + a["postalCode"];
        }

        private static JObject AddressResource(JObject a)
        {
            var coordinates = new JArray((double)a["lat"], (double)a["lon"]);
            return new JObject(
                new JProperty("__type", "Location:http://schemas.microsoft.com/search/local/ws/rest/v1"),
                new JProperty("name", AddressName(a)),
                new JProperty("point", new JObject(new JProperty("type", "Point"), new JProperty("coordinates", coordinates))),
                new JProperty("address", new JObject(
                    new JProperty("addressLine", a["addressLine"]),
                    new JProperty("adminDistrict", a["adminDistrict"]),
                    new JProperty("countryRegion", a["countryRegion"]),
                    new JProperty("formattedAddress", AddressName(a)),
                    new JProperty("locality", a["locality"]),
                    new JProperty("postalCode", a["postalCode"]))),
                new JProperty("entityType", "Address"));
        }

        /// <summary>Great-circle distance in km (haversine).</summary>
        private static double DistanceKm(double lat1, double lon1, double lat2, double lon2)
        {
            double rad = Math.PI / 180;
            double dLat = (lat2 - lat1) * rad, dLon = (lon2 - lon1) * rad;
            double h = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 2 * 6371 * Math.Asin(Math.Sqrt(h));
        }
    }
}
