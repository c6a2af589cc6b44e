// Stand-in for the remote servers that GarroTo calls (the weather and location API, geocoding,
// map frames, the video feed, the tile and lock-screen image generators, the push service).
// The app reaches it through the standard proxy setting HTTP_PROXY=http://127.0.0.1:PORT, so no
// URL in the code changes; it routes by path (and host where paths meet) and computes every answer
// from data.json beside it.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace GarroTo.Stubs.Servers
{
    public static partial class StubServer
    {
        public static JObject Data { get; private set; }

        /// <summary>Starts the server on 127.0.0.1:port (0 picks a free port) and returns its proxy URL.</summary>
        public static string Start(int port = 0)
        {
            Data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            var app = builder.Build();
            MapWeatherApi(app);
            MapGeoCode(app);
            MapTiles(app);
            MapVideos(app);
            MapImages(app);
            MapPush(app);
            app.StartAsync().GetAwaiter().GetResult();
            return app.Urls.First();
        }

        /// <summary>Starts the server and points every HttpClient and WebRequest of this process at it.</summary>
        public static string StartAsProxy(int port = 0)
        {
            var url = Start(port);
            HttpClient.DefaultProxy = new WebProxy(url);
            return url;
        }

        static partial void MapWeatherApi(WebApplication app);
        static partial void MapGeoCode(WebApplication app);
        static partial void MapTiles(WebApplication app);
        static partial void MapVideos(WebApplication app);
        static partial void MapImages(WebApplication app);
        static partial void MapPush(WebApplication app);
    }
}
