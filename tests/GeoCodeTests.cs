/*
 * Exercises the geocoding service in the "server" collection, so these facts never run in parallel
 * with other classes in that collection. A coordinate pair must come back as one street address.
 * Searches holding a hash or a question mark must be answered as if the whole text was sent.
 * Inside an Offline scope, the service must give an empty address and a null result list instead
 * of throwing.
 */
using System.Threading.Tasks;
using GarroTo.Windows.Services;
using Xunit;

namespace GarroTo.Tests
{
    [Collection("server")]
    public class GeoCodeTests
    {
        [Fact]
        public async Task StreetAddressOfALatitudeAndLongitude()
        {
            var geoCode = new BingMapsGeoCodeService();

            Assert.Equal("250 College Ave, State College, PA 16801", await geoCode.GetStreetAddressAsync("40.7931,-77.8601"));
        }

        /// <summary>A search with a hash or a question mark in it is sent whole.</summary>
        [Fact]
        public async Task SearchWithAHashOrAQuestionMark()
        {
            var geoCode = new BingMapsGeoCodeService();

            var found = await geoCode.GetLocationsFromQueryAsync("#12 Harbour Rd, Springfield");
            Assert.Equal("12 Harbour Rd, Springfield, ON N0L 2J0", Assert.Single(found[0].resources).name);
            Assert.Equal("42.83,-80.93", await geoCode.GetLatLonFromAddressAsync("#12 Harbour Rd, Springfield"));
            // Four resources for "Springfield?" shows the question mark stayed in the search text
            // rather than cutting the query short.
            Assert.Equal(4, (await geoCode.GetLocationsFromQueryAsync("Springfield?"))[0].resources.Length);
        }

        [Fact]
        public async Task NoNetworkAnswerGivesNoAddressAndNoResults()
        {
            var geoCode = new BingMapsGeoCodeService();
            using (new Offline())
            {
                Assert.Equal("", await geoCode.GetStreetAddressAsync("40.79,-77.86"));
                Assert.Null(await geoCode.GetLocationsFromQueryAsync("Springfield"));
            }
        }
    }
}
