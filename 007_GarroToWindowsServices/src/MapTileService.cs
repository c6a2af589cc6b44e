/*
 * Fetches the frame description for a map tile layer over HTTP and turns it into a MapDefinition.
 * GetCaltetoTileFrameXml builds the request URL from the layer's enum field name and downloads the
 * XML. It passes the response to ProcessMapDefinition, which loads it into an XDocument.
 * ParseMapDetails then reads the valid time, zoom limit, data URL and frame times. Failures during
 * the request or the parsing leave the result null rather than reaching the caller.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Services
{
    public class MapTileService : IMapTileService
    {
        #region Constructor

        public MapTileService() {}

        #endregion Constructor

        #region Private Constants

        /// <summary>
        /// The {0} placeholder receives the layer name.
        /// </summary>
        private const string CaltetoTileFrameXmlUrl = "http://vortex.example/tiles/client/windows81/?r=xml&p={0}";

        #endregion Private Constants

        #region Public Methods

        /// <summary>
        /// GetCaltetoTileFrameXml calls the CaltetoTile API for a frame.xml and defines the current dataLocation
        /// </summary>
        public async Task<MapDefinition> GetCaltetoTileFrameXml(MapTileLayerType awxMapTileType)
        {
            // Stays null unless the request succeeds and parsing completes.
            MapDefinition result = null;

            var httpClient = new HttpClient();
            // The layer's first declared name goes into the p query parameter: it is the name the
            // server knows, and the app's names (Radar, ...) are aliases of the same values.
            var layerName = typeof(MapTileLayerType).GetFields(BindingFlags.Public | BindingFlags.Static).First(f => awxMapTileType.Equals(f.GetValue(null))).Name;
            var frameUrl = new Uri(string.Format(MapTileService.CaltetoTileFrameXmlUrl, layerName));
            try
            {
                var awxResponse = await httpClient.GetAsync(frameUrl);

                // A non-success status skips parsing, so null is returned.
                if (awxResponse.IsSuccessStatusCode)
                {
                    try
                    {
                        result = await ProcessMapDefinition(awxResponse.Content);
                        // ParseMapDetails never sets Type, so the requested layer is recorded
                        // here.
                        result.Type = awxMapTileType;
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception) { }
            return result;
        }

        #endregion Public Methods

        #region Private Methods

        private async Task<MapDefinition> ProcessMapDefinition(HttpContent httpContent)
        {
            MapDefinition mapDefinition = null;

            Stream content = await httpContent.ReadAsStreamAsync();

            // An empty or missing body throws, and the caller's catch turns that into a null
            // result.
            if (content != null && content.Length > 0)
            {
                using (var contentReader = new StreamReader(content))
                {
                    var xmlDoc = XDocument.Load(contentReader);
                    mapDefinition = MapTileService.ParseMapDetails(xmlDoc);
                }
            }
            else
            {
                throw new InvalidOperationException("The map definition returned invalid");
            }

            return mapDefinition;
        }

        #endregion Private Methods

        #region Private Parsing Methods

        private static MapDefinition ParseMapDetails(XDocument doc)
        {
            var mapDefinition = new MapDefinition();
            var validTimeRaw = doc.Root.Element("valid_time").Value;
            // Underscores are turned into spaces, and the text is then parsed with fixed en-US
            // rules, so the result does not depend on the device culture.
            mapDefinition.ValidTime = DateTime.Parse(validTimeRaw.Replace("_", " "), new CultureInfo("en-US"));
            // A missing element makes Element return null and this access throw, which leads
            // GetCaltetoTileFrameXml to return null.
            mapDefinition.MaxLevels = int.Parse(doc.Root.Element("max_zoom_level").Value);
            mapDefinition.Url = doc.Root.Element("dataLocation").Attribute("url").Value;
            // One hhmm string for each frame element anywhere in the document, kept in document
            // order.
            mapDefinition.Frames = doc.Descendants("frame").Select(x => x.Attribute("hhmm").Value).ToArray();
            return mapDefinition;
        }

        #endregion Private Parsing Methods
    }
}
