// Stands in for the push service that ElnoNix registers with: the firstrun ("Neon") service, which
// hands a device a new APID, and the Device API, which stores a registration (the phone's channel
// and the tags) under PUT api/apids/{apid} and drops it under DELETE. The Device API
// takes the app key and secret of data.json's "push" entry as Basic credentials and answers any
// other with 401. Registrations are kept in memory, readable by tests.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace GarroTo.Stubs.Servers
{
    public class PushRegistration
    {
        public string Channel { get; set; }
        public List<string> Tags { get; set; }
    }

    public static partial class StubServer
    {
        /// <summary>The registrations the Device API holds, by APID.</summary>
        public static readonly ConcurrentDictionary<string, PushRegistration> PushRegistrations =
            new ConcurrentDictionary<string, PushRegistration>();

        static partial void MapPush(WebApplication app)
        {
            app.MapPost("/api/firstrun", () => Guid.NewGuid().ToString());

            app.MapPut("/api/apids/{apid}", async (string apid, HttpContext ctx) =>
            {
                if (!IsPushApp(ctx.Request)) return Results.Unauthorized();
                var body = JObject.Parse(await new StreamReader(ctx.Request.Body).ReadToEndAsync());
                PushRegistrations[apid] = new PushRegistration
                {
                    Channel = (string)body["mpns_push_channel"],
                    Tags = body["tags"]?.ToObject<List<string>>()
                };
                return Results.Ok();
            });

            app.MapDelete("/api/apids/{apid}", (string apid, HttpContext ctx) =>
            {
                if (!IsPushApp(ctx.Request)) return Results.Unauthorized();
                return PushRegistrations.TryRemove(apid, out _) ? Results.NoContent() : Results.NotFound();
            });
        }

        /// <summary>True when the request's Basic credentials are the app key and secret in data.json.</summary>
        static bool IsPushApp(HttpRequest request)
        {
            string auth = request.Headers.Authorization;
            if (auth == null || !auth.StartsWith("Basic ")) return false;
            string credentials;
            try { credentials = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6))); }
            catch (FormatException) { return false; }
            return credentials == (string)Data["push"]["appKey"] + ":" + (string)Data["push"]["appSecret"];
        }
    }
}
