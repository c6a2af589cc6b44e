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
