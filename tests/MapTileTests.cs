/*
 * Asks MapTileService for map layer frame definitions from the shared test server: radar gives a
 * URL, ten zoom levels and twelve frames; Wind, and Satellite with no network, give null.
 */
using System;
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
        }

        [Fact]
        public async Task UnknownLayerOrNoNetworkAnswerGivesNoDefinition()
        {
            var service = new MapTileService();
            // Null, not an exception, for a layer with no definition and for a request that gets
            // no answer.
            Assert.Null(await service.GetCaltetoTileFrameXml(MapTileLayerType.Wind));
            using (new Offline())
            {
                Assert.Null(await service.GetCaltetoTileFrameXml(MapTileLayerType.Satellite));
            }
        }
    }
}
