// Stand-in for the Brightcove video feed (api.brightcove.example) that BrightcoveVideoFeedService
// calls: GET /services/library?command=find_playlist_by_reference_id&reference_id={videoCode}.
// It answers the playlist of data.json's "videoPlaylists" with that reference id, its videos taken
// from "videos" by id, and the still, thumbnail and playback URLs made from each video's id. An
// unknown reference id answers null, as a playlist that is not found; another command answers 400.
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace GarroTo.Stubs.Servers
{
    public static partial class StubServer
    {
        static partial void MapVideos(WebApplication app)
        {
            app.MapGet("/services/library", (HttpContext ctx) =>
            {
                if (ctx.Request.Query["command"] != "find_playlist_by_reference_id")
                {
                    return Results.BadRequest();
                }
                string code = ctx.Request.Query["reference_id"];
                var playlist = Data["videoPlaylists"].FirstOrDefault(p => (string)p["referenceId"] == code) as JObject;
                if (playlist == null)
                {
                    return Results.Text("null", "application/json");
                }

                var feed = (JObject)playlist.DeepClone();
                feed["videos"] = new JArray(feed["videoIds"].Select(id =>
                {
                    var video = (JObject)Data["videos"].First(v => (long)v["id"] == (long)id).DeepClone();
                    string url = "http://video.brightcove.example/" + code + "/" + id;
                    video["videoStillURL"] = url + "_still.jpg";
                    video["thumbnailURL"] = url + "_thumb.jpg";
                    video["FLVURL"] = url + ".mp4";
                    return video;
                }));
                return Results.Text(feed.ToString(), "application/json");
            }).RequireHost("api.brightcove.example");
        }
    }
}
