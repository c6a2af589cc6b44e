// Stand-in for the map-frame service (vortex.example) that MapTileService calls for a layer's frame
// list: GET /tiles/client/windows81/?r=xml&p={layer}. Each layer of data.json's "mapLayers" has
// its map type, its frame interval in minutes, its number of frames and its highest zoom level. The
// frames are the most recent whole intervals before now (UTC, oldest first); valid_time is the
// newest. An unknown layer answers 404.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace GarroTo.Stubs.Servers
{
    public static partial class StubServer
    {
        static partial void MapTiles(WebApplication app)
        {
            app.MapGet("/tiles/client/windows81/", (HttpContext ctx) =>
            {
                string name = ctx.Request.Query["p"];
                var layer = name == null ? null : Data["mapLayers"][name] as JObject;
                if (ctx.Request.Query["r"] != "xml" || layer == null)
                {
                    return Results.NotFound();
                }

                int interval = (int)layer["interval"];
                int count = (int)layer["frames"];
                var now = DateTime.UtcNow;
                var newest = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0, DateTimeKind.Utc)
                    .AddMinutes(now.Minute / interval * interval);
                var frames = Enumerable.Range(0, count).Select(i => newest.AddMinutes(-interval * (count - 1 - i)));

                var doc = new XElement("root",
                    new XElement("valid_time", newest.ToString("yyyy-MM-dd_HH:mm", CultureInfo.InvariantCulture)),
                    new XElement("max_zoom_level", (int)layer["maxZoom"]),
                    new XElement("dataLocation", new XAttribute("url", "http://maptiles.tileprovider.example/tiles/" + layer["mapType"] + "/" + name)),
                    new XElement("frames", frames.Select(f => new XElement("frame", new XAttribute("hhmm", f.ToString("HHmm", CultureInfo.InvariantCulture))))));
                return Results.Text(doc.ToString(), "text/xml");
            }).RequireHost("vortex.example");
        }
    }
}
