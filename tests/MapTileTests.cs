using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GarroTo.Windows.Models.Types;
using GarroTo.Windows.Services;
using Xunit;

namespace GarroTo.Tests
{
    [Collection("server")]
    public class MapTileTests
    {
        [Fact]
        public async Task RadarLayerHasRecentFrames()
        {
            // MapsViewModel asks for Radar, the app's name of the server's L2Radar.
            var definition = await new MapTileService().GetCaltetoTileFrameXml(MapTileLayerType.Radar);

            Assert.Equal(MapTileLayerType.Radar, definition.Type);
            Assert.EndsWith("/radar/L2Radar", definition.Url);
            Assert.Equal(10, definition.MaxLevels);
            Assert.Equal(12, definition.Frames.Length);
            Assert.InRange(DateTime.UtcNow - definition.ValidTime, TimeSpan.Zero, TimeSpan.FromMinutes(5));
            Assert.Equal(definition.ValidTime.ToString("HHmm"), definition.Frames.Last());
            var first = DateTime.ParseExact(definition.Frames[0], "HHmm", CultureInfo.InvariantCulture);
            var last = DateTime.ParseExact(definition.Frames[11], "HHmm", CultureInfo.InvariantCulture);
            Assert.Equal(55, ((last - first).TotalMinutes + 1440) % 1440);
        }

        [Fact]
        public async Task UnknownLayerOrNoNetworkAnswerGivesNoDefinition()
        {
            var service = new MapTileService();
            Assert.Null(await service.GetCaltetoTileFrameXml(MapTileLayerType.Wind));
            using (new Offline())
            {
                Assert.Null(await service.GetCaltetoTileFrameXml(MapTileLayerType.Satellite));
            }
        }
    }
}
