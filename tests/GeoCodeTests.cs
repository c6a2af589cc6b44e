using System.Linq;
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
            // Far from every address: no resource, so no address.
            Assert.Equal("", await geoCode.GetStreetAddressAsync("0.5,-160.2"));
        }

        [Fact]
        public async Task AddressSearchGivesNamesPointsAndCountries()
        {
            var resourceSets = await new BingMapsGeoCodeService().GetLocationsFromQueryAsync("Springfield");

            var resources = Assert.Single(resourceSets).resources;
            Assert.Equal(resources.Length, resourceSets[0].estimatedTotal);
            Assert.Equal(new[] { "United States", "Canada", "United Kingdom", "Germany" }, resources.Select(r => r.address.countryRegion));
            Assert.Equal("100 Main St, Springfield, PA 00000", resources[0].name);
            Assert.Equal(new[] { "40.79", "-77.86" }, resources[0].point.coordinates);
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
