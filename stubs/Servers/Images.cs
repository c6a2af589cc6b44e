// Stand-in for the tile and lock-screen image generators (tilegen.example,
// lockscreen-tiles.example, lockscreen.example): GET
// /w8api/phone8livetile/{language}/{kind}/{locationId}/{country}/{admin}/{name}/{isMetric}
// answers a blank JPEG of the size the kind names (the Start screen's tile sizes, or the
// 480x800 lock screen) for a location of data.json; an unknown kind or location is not found.
using System.Collections.Generic;
using GarroTo.Stubs;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GarroTo.Stubs.Servers
{
    public static partial class StubServer
    {
        private static readonly Dictionary<string, int[]> ImageSizes = new Dictionary<string, int[]>
        {
            { "smallcurrent", new[] { 159, 159 } },
            { "mediumCurrent", new[] { 336, 336 } },
            { "mediumForecast", new[] { 336, 336 } },
            { "wideCurrent", new[] { 691, 336 } },
            { "wideForecast", new[] { 691, 336 } },
            { "photolockscreen", new[] { 480, 800 } },
        };

        static partial void MapImages(WebApplication app)
        {
            app.MapGet("/w8api/phone8livetile/{language}/{kind}/{locationId}/{country}/{admin}/{name}/{isMetric}", (string kind, string locationId) =>
            {
                int[] size;
                // The "tb" kinds are the same tiles in the tall font of OS 8.10.
                if (!ImageSizes.TryGetValue(kind.EndsWith("tb") ? kind.Substring(0, kind.Length - 2) : kind, out size) || FindLocation(locationId) == null)
                {
                    return Results.NotFound();
                }
                return Results.File(BlankJpeg.Create(size[0], size[1]), "image/jpeg");
            });
        }
    }
}
