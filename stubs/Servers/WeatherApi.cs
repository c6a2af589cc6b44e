// Stand-in for the GarroTo weather and location API (api.garroto.com and the other API hosts that
// 003, 007 and 008 name), as the SDK in 002 calls it: {service}/v1/{path}?apikey=&language=...
// Every answer is computed from the "locations" of data.json, whose weather is stored once, in
// metric: imperial values are converted with 002's converters, forecasts have the days or hours
// asked, searches filter the names, a position finds the nearest location. An unknown key is a 404.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GarroTo.Windows.Api.Common.Measurements;
using GarroTo.Windows.Api.Common.Measurements.LinearMeasurements;
using GarroTo.Windows.Api.Common.Measurements.PressureMeasurements;
using GarroTo.Windows.Api.Common.Measurements.Speeds;
using GarroTo.Windows.Api.Common.Measurements.Temperatures;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarroTo.Stubs.Servers
{
    public static partial class StubServer
    {
        /// <summary>
        /// Every route here sits in one group bound to the four API hosts listed beside it. Routes
        /// keyed by a location go through WithLocation, which finds the entry by its key or by its
        /// postal code plus "_PC" and writes the built JToken as compact JSON, or answers 404 when
        /// there is no match. Position routes parse "lat,lon" and take the nearest entry, answering
        /// 400 when the text is not two numbers. All answers read the static Data that Start loads,
        /// and the image routes use the same FindLocation lookup. Dates, sun and moon times, alert
        /// windows and minute intervals are built from the current UTC time shifted by the entry's
        /// gmtOffset, so the same data gives new timestamps on each call.
        /// </summary>
        private static readonly string[] ApiHosts = { "api.garroto.com", "api.weather.example", "api.forecast.example", "weather-api.example" };
        private static readonly string[] AirAndPollenNames = { "AirQuality", "Grass", "Mold", "Ragweed", "Tree", "UVIndex" };

        static partial void MapWeatherApi(WebApplication app)
        {
            var api = app.MapGroup("").RequireHost(ApiHosts);

            api.MapGet("/currentconditions/v1/{key}.json", (string key, HttpRequest req) =>
                WithLocation(key, l => new JArray(CurrentConditions(l, req.Query["getphotos"] == "true"))));
            api.MapGet("/forecasts/v1/daily/{days:int}day/{key}.json", (int days, string key, HttpRequest req) =>
                WithLocation(key, l => DailyForecasts(l, days, req.Query["metric"] == "true")));
            api.MapGet("/forecasts/v1/hourly/{hours:int}hour/{key}.json", (int hours, string key, HttpRequest req) =>
                WithLocation(key, l => HourlyForecasts(l, hours, req.Query["metric"] == "true")));
            api.MapGet("/indices/v1/daily/1day/{key}.json", (string key) => WithLocation(key, Indices));
            api.MapGet("/alerts/v1/{key}.json", (string key) => WithLocation(key, Alerts));
            api.MapGet("/forecasts/v1/minute.json", (string q) =>
            {
                var position = ParseLatLon(q);
                return position == null ? Results.BadRequest() : Json(MinuteCast(Nearest(position[0], position[1])));
            });

            api.MapGet("/locations/v1/cities/autocomplete.json", (string q) =>
                Json(new JArray(Locations().Where(l => !string.IsNullOrWhiteSpace(q) && Name(l).StartsWith(q.Trim(), StringComparison.OrdinalIgnoreCase)).Select(l => LocationBase(l, (string)l["key"])))));
            api.MapGet("/locations/v1/search.json", (string q) => Json(new JArray(Search(q ?? ""))));
            api.MapGet("/locations/v1/cities/geoposition/search.json", (string q) =>
            {
                var position = ParseLatLon(q);
                return position == null ? Results.BadRequest() : Json(new JArray(LocationDetail(Nearest(position[0], position[1]), null)));
            });
            api.MapGet("/locations/v1/cities/ipaddress.json", (HttpContext ctx) =>
            {
                var key = (string)Data["ipLocations"]?[ctx.Connection.RemoteIpAddress.MapToIPv4().ToString()];
                var location = key == null ? null : FindLocation(key);
                return Json(location == null ? new JArray() : new JArray(LocationDetail(location, null)));
            });
            api.MapGet("/locations/v1/{key}.json", (string key) => WithLocation(key, l => LocationDetail(l, key)));
        }

        #region Locations

        private static IEnumerable<JObject> Locations()
        {
            return Data["locations"].Cast<JObject>();
        }

        private static string Name(JObject location)
        {
            return (string)location["name"];
        }

        /// <summary>
        /// A location by its key, or by the key of its postal code ("10007_PC").
        /// </summary>
        private static JObject FindLocation(string key)
        {
            return Locations().FirstOrDefault(l => (string)l["key"] == key || (string)l["postalCode"] + "_PC" == key);
        }

        private static IResult WithLocation(string key, Func<JObject, JToken> answer)
        {
            var location = FindLocation(key);
            return location == null ? Results.NotFound() : Json(answer(location));
        }

        private static IResult Json(JToken token)
        {
            return Results.Text(token.ToString(Formatting.None), "application/json");
        }

        private static double[] ParseLatLon(string q)
        {
            var parts = (q ?? "").Split(',');
            double lat, lon;
            if (parts.Length != 2 || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat) ||
                !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon))
                return null;
            return new[] { lat, lon };
        }

        /// <summary>
        /// The location with the shortest great-circle distance to the point.
        /// </summary>
        private static JObject Nearest(double lat, double lon)
        {
            return Locations().OrderBy(l => DistanceKm(lat, lon, (double)l["lat"], (double)l["lon"])).First();
        }

        /// <summary>
        /// Every comma-separated term of the query must be found in the name, the administrative
        /// area or the country. A query that is a postal code finds its location under the postal
        /// code's own key, whose canonical key is the location's.
        /// </summary>
        private static IEnumerable<JObject> Search(string q)
        {
            var terms = q.Split(',').Select(t => t.Trim()).Where(t => t.Length > 0).ToList();
            if (terms.Count == 0)
                return Enumerable.Empty<JObject>();
            return Locations().Where(l => (string)l["postalCode"] == q.Trim()).Select(l => LocationDetail(l, q.Trim() + "_PC"))
                .Concat(Locations().Where(l => terms.All(t => new[] { l["name"], l["admin"]["id"], l["admin"]["name"], l["country"]["id"], l["country"]["name"] }
                    .Any(f => ((string)f).IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0))).Select(l => LocationDetail(l, null)));
        }

        private static JObject LocationBase(JObject l, string key)
        {
            return new JObject
            {
                ["Key"] = key,
                ["Type"] = key.EndsWith("_PC") ? "PostalCode" : "City",
                ["LocalizedName"] = l["name"],
                ["Country"] = new JObject { ["ID"] = l["country"]["id"], ["LocalizedName"] = l["country"]["name"] },
                ["AdministrativeArea"] = new JObject { ["ID"] = l["admin"]["id"], ["LocalizedName"] = l["admin"]["name"] }
            };
        }

        private static JObject LocationDetail(JObject l, string key)
        {
            var detail = LocationBase(l, key ?? (string)l["key"]);
            detail["EnglishName"] = l["name"];
            detail["PrimaryPostalCode"] = l["postalCode"];
            detail["TimeZone"] = new JObject { ["GmtOffset"] = l["gmtOffset"] };
            detail["GeoPosition"] = new JObject { ["Latitude"] = l["lat"], ["Longitude"] = l["lon"] };
            detail["Details"] = new JObject
            {
                ["CanonicalLocationKey"] = l["key"],
                ["StationCode"] = l["stationCode"],
                ["Satellite"] = l["satellite"],
                ["NXState"] = l["nxState"],
                ["VideoCode"] = l["videoCode"],
                ["DMA"] = l["dma"].Type == JTokenType.Null ? null : new JObject { ["ID"] = l["dma"] }
            };
            return detail;
        }

        #endregion

        #region Weather

        /// <summary>
        /// A metric value as {Value, Unit} in the unit system asked for.
        /// </summary>
        private static JObject Measure(double metric, string kind, bool isMetric)
        {
            if (isMetric)
                return new JObject { ["Value"] = metric, ["Unit"] = new Dictionary<string, string> { { "temp", "C" }, { "speed", "km/h" }, { "distance", "km" }, { "pressure", "mb" }, { "rain", "mm" }, { "snow", "cm" }, { "ice", "cm" } }[kind] };
            var v = (float)metric;
            switch (kind)
            {
                case "temp": return Imperial(Celsius.GetInstance().CalculateFahrenheit(v), 0, "F");
                case "speed": return Imperial(KilometersPerHour.GetInstance().CalculateMilesPerHour(v), 1, "mi/h");
                case "distance": return Imperial(Kilometer.GetInstance().CalculateMiles(v), 1, "mi");
                case "pressure": return Imperial(Millibars.GetInstance().CalculateMercuryInches(v), 2, "inHg");
                case "snow":
                case "ice": return Imperial(Centimeter.GetInstance().CalculateInches(v), 2, "in");
                default: return Imperial(Millimeter.GetInstance().CalculateInches(v), 2, "in");
            }
        }

        private static JObject Imperial(float value, int decimals, string unit)
        {
            return new JObject { ["Value"] = Math.Round((double)value, decimals, MidpointRounding.AwayFromZero), ["Unit"] = unit };
        }

        private static JObject BothUnits(double metric, string kind)
        {
            return new JObject { ["Metric"] = Measure(metric, kind, true), ["Imperial"] = Measure(metric, kind, false) };
        }

        private static string Phrase(int icon)
        {
            return (string)Data["icons"][icon.ToString(CultureInfo.InvariantCulture)];
        }

        private static JObject Direction(int degrees)
        {
            var name = ((DirectionType)((int)Math.Round(degrees / 22.5) % 16)).ToString();
            return new JObject { ["Degrees"] = degrees, ["Localized"] = name, ["English"] = name };
        }

        private static string UvText(int index)
        {
            return index <= 2 ? "Low" : index <= 5 ? "Moderate" : index <= 7 ? "High" : index <= 10 ? "Very High" : "Extreme";
        }

        private static DateTimeOffset LocalNow(JObject l)
        {
            return DateTimeOffset.UtcNow.ToOffset(TimeSpan.FromHours((double)l["gmtOffset"]));
        }

        /// <summary>
        /// A local clock time ("07:12") on the given local day, with the location's offset.
        /// </summary>
        private static DateTimeOffset At(DateTimeOffset day, string clock)
        {
            return new DateTimeOffset(day.Date.Add(TimeSpan.Parse(clock, CultureInfo.InvariantCulture)), day.Offset);
        }

        private static JObject CurrentConditions(JObject l, bool getPhotos)
        {
            var w = l["weather"];
            var c = w["current"];
            var now = LocalNow(l);
            var sun = w["daily"][0]["sun"];
            var conditions = new JObject
            {
                ["WeatherText"] = Phrase((int)c["icon"]),
                ["WeatherIcon"] = c["icon"],
                ["IsDayTime"] = now >= At(now, (string)sun[0]) && now < At(now, (string)sun[1]),
                ["Temperature"] = BothUnits((double)c["temp"], "temp"),
                ["RealFeelTemperature"] = BothUnits((double)c["realFeel"], "temp"),
                ["RelativeHumidity"] = c["humidity"],
                ["Wind"] = new JObject { ["Direction"] = Direction((int)c["windDegrees"]), ["Speed"] = BothUnits((double)c["wind"], "speed") },
                ["WindGust"] = new JObject { ["Speed"] = BothUnits((double)c["gust"], "speed") },
                ["UVIndexText"] = UvText((int)c["uvIndex"]),
                ["Visibility"] = BothUnits((double)c["visibility"], "distance"),
                ["CloudCover"] = c["cloudCover"],
                ["Pressure"] = BothUnits((double)c["pressure"], "pressure"),
                ["PressureTendency"] = new JObject { ["LocalizedText"] = new Dictionary<string, string> { { "F", "Falling" }, { "R", "Rising" }, { "S", "Steady" } }[(string)c["tendency"]], ["Code"] = c["tendency"] }
            };
            if (getPhotos)
                conditions["Photos"] = new JArray(w["photos"].Select(p => new JObject { ["PortraitLink"] = p }));
            return conditions;
        }

        private static JObject HalfDay(JToken h, bool isMetric)
        {
            return new JObject
            {
                ["Icon"] = h["icon"],
                ["ShortPhrase"] = Phrase((int)h["icon"]),
                ["PrecipitationProbability"] = h["pop"],
                ["ThunderstormProbability"] = h["tstorm"],
                ["Wind"] = new JObject { ["Speed"] = Measure((double)h["wind"], "speed", isMetric), ["Direction"] = Direction((int)h["dir"]) },
                ["WindGust"] = new JObject { ["Speed"] = Measure((double)h["gust"], "speed", isMetric) },
                ["Rain"] = Measure((double)h["rain"], "rain", isMetric),
                ["Snow"] = Measure((double)h["snow"], "snow", isMetric),
                ["Ice"] = Measure((double)h["ice"], "ice", isMetric)
            };
        }

        /// <summary>
        /// The first days of the stored forecast, the first being today at the location.
        /// </summary>
        private static JObject DailyForecasts(JObject l, int days, bool isMetric)
        {
            var w = l["weather"];
            var today = LocalNow(l).Date.AddHours(7);
            Func<int, string> date = i => Iso(new DateTimeOffset(today.AddDays(i), LocalNow(l).Offset));
            var headline = w["headline"];
            return new JObject
            {
                ["Headline"] = new JObject { ["EffectiveDate"] = date((int)headline["day"]), ["Severity"] = headline["severity"], ["Text"] = headline["text"] },
                ["DailyForecasts"] = new JArray(w["daily"].Take(days).Select((d, i) =>
                {
                    var day = new DateTimeOffset(today.AddDays(i), LocalNow(l).Offset);
                    return new JObject
                    {
                        ["Date"] = date(i),
                        ["Sun"] = new JObject { ["Rise"] = Iso(At(day, (string)d["sun"][0])), ["Set"] = Iso(At(day, (string)d["sun"][1])) },
                        ["Moon"] = new JObject { ["Rise"] = Iso(At(day, (string)d["moon"][0])), ["Set"] = Iso(At(day, (string)d["moon"][1])), ["Phase"] = d["moon"][2] },
                        ["Temperature"] = new JObject { ["Minimum"] = Measure((double)d["lo"], "temp", isMetric), ["Maximum"] = Measure((double)d["hi"], "temp", isMetric) },
                        ["RealFeelTemperature"] = new JObject { ["Minimum"] = Measure((double)d["rfLo"], "temp", isMetric), ["Maximum"] = Measure((double)d["rfHi"], "temp", isMetric) },
                        ["AirAndPollen"] = new JArray(AirAndPollenNames.Select(n => new JObject { ["Name"] = n, ["Category"] = n == "UVIndex" ? d["uv"] : "Low" })),
                        ["Day"] = HalfDay(d["day"], isMetric),
                        ["Night"] = HalfDay(d["night"], isMetric),
                        ["Sources"] = w["sources"]
                    };
                }))
            };
        }

        private static string Iso(DateTimeOffset time)
        {
            return time.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The first hours of the stored forecast, the first being the next full hour.
        /// </summary>
        private static JArray HourlyForecasts(JObject l, int hours, bool isMetric)
        {
            var h = l["weather"]["hourly"];
            var now = LocalNow(l);
            var start = new DateTimeOffset(now.Year, now.Month, now.Day, now.Hour, 0, 0, now.Offset).AddHours(1);
            return new JArray(Enumerable.Range(0, Math.Min(hours, h["temp"].Count())).Select(i => new JObject
            {
                ["DateTime"] = Iso(start.AddHours(i)),
                ["WeatherIcon"] = h["icon"][i],
                ["IconPhrase"] = Phrase((int)h["icon"][i]),
                ["Temperature"] = Measure((double)h["temp"][i], "temp", isMetric),
                ["RealFeelTemperature"] = Measure((double)h["realFeel"][i], "temp", isMetric),
                ["DewPoint"] = Measure((double)h["dewPoint"][i], "temp", isMetric),
                ["Wind"] = new JObject { ["Speed"] = Measure((double)h["wind"][i], "speed", isMetric), ["Direction"] = Direction((int)h["dir"][i]) },
                ["WindGust"] = new JObject { ["Speed"] = Measure((double)h["gust"][i], "speed", isMetric) },
                ["RelativeHumidity"] = h["humidity"][i],
                ["UVIndexText"] = UvText((int)h["uv"][i]),
                ["PrecipitationProbability"] = h["pop"][i],
                ["ThunderstormProbability"] = h["tstorm"][i],
                ["Rain"] = Measure((double)h["rain"][i], "rain", isMetric),
                ["Snow"] = Measure((double)h["snow"][i], "snow", isMetric),
                ["Ice"] = Measure((double)h["ice"][i], "ice", isMetric)
            }));
        }

        /// <summary>
        /// Today's indices; the category follows the value (0 to 10) in steps of two.
        /// </summary>
        private static JToken Indices(JObject l)
        {
            var categories = Data["indexCategories"];
            return new JArray(l["weather"]["indices"].Select(i =>
            {
                var categoryValue = Math.Min(categories.Count(), (int)((double)i["value"] / 2) + 1);
                var category = (string)categories[categoryValue - 1];
                return new JObject
                {
                    ["Name"] = i["name"],
                    ["ID"] = i["id"],
                    ["Value"] = i["value"],
                    ["Category"] = category,
                    ["CategoryValue"] = categoryValue,
                    ["Text"] = category + " for " + ((string)i["name"]).Replace(" Forecast", "").ToLowerInvariant()
                };
            }));
        }

        /// <summary>
        /// The stored alerts; their start and end are hours from now, and an area may end at an hour of its own.
        /// </summary>
        private static JToken Alerts(JObject l)
        {
            var now = LocalNow(l);
            var hour = new DateTimeOffset(now.Year, now.Month, now.Day, now.Hour, 0, 0, now.Offset);
            return new JArray(l["weather"]["alerts"].Select(a => new JObject
            {
                ["CountryCode"] = l["country"]["id"],
                ["AlertID"] = a["id"],
                ["Description"] = new JObject { ["Localized"] = a["description"], ["English"] = a["description"] },
                ["Priority"] = a["priority"],
                ["Type"] = a["type"],
                ["Source"] = a["source"],
                ["Area"] = new JArray(a["areas"].Select(area => new JObject
                {
                    ["Name"] = area["name"],
                    ["StartTime"] = Iso(hour.AddHours((int)a["startHours"])),
                    ["EndTime"] = Iso(hour.AddHours((int)(area["endHours"] ?? a["endHours"]))),
                    ["LastAction"] = new JObject { ["Localized"] = a["lastAction"], ["English"] = a["lastAction"] },
                    ["Text"] = area["text"]
                }))
            }));
        }

        /// <summary>
        /// 120 one-minute intervals from now at the location nearest the point, from its stored
        /// segments [minutes, dBZ, type]; runs of one type make the summaries.
        /// </summary>
        private static JObject MinuteCast(JObject l)
        {
            var start = LocalNow(l);
            start = start.AddTicks(-(start.Ticks % TimeSpan.TicksPerMinute));
            var minutes = l["weather"]["minuteCast"].SelectMany(s => Enumerable.Repeat(s, (int)s[0])).Take(120).ToList();
            var intervals = new JArray();
            var runs = new List<int[]>();
            for (var m = 0; m < minutes.Count; m++)
            {
                var dbz = (int)minutes[m][1];
                var type = (string)minutes[m][2];
                var interval = new JObject
                {
                    ["StartDateTime"] = Iso(start.AddMinutes(m)),
                    ["StartEpochDateTime"] = start.AddMinutes(m).ToUnixTimeMilliseconds(),
                    ["Minute"] = m,
                    ["Dbz"] = dbz,
                    ["ShortPhrase"] = type == null ? "No Precipitation" : Threshold(dbz).Substring(0, 1) + Threshold(dbz).Substring(1).ToLowerInvariant() + " " + Capital(type),
                    ["Threshold"] = type == null ? null : Threshold(dbz),
                    ["PrecipitationType"] = type
                };
                if (type != null)
                {
                    var shade = Math.Max(0, 255 - dbz * 5);
                    var rgb = type == "snow" ? new[] { shade / 2, shade / 2, 255 } : new[] { 0, shade, 0 };
                    interval["Color"] = new JObject { ["Red"] = rgb[0], ["Green"] = rgb[1], ["Blue"] = rgb[2], ["Hex"] = string.Format("#{0:x2}{1:x2}{2:x2}", rgb[0], rgb[1], rgb[2]) };
                }
                intervals.Add(interval);
                if (runs.Count > 0 && (string)minutes[runs[runs.Count - 1][0]][2] == type)
                    runs[runs.Count - 1][1] = m;
                else
                    runs.Add(new[] { m, m });
            }
            Func<int[], string> text = r => (string)minutes[r[0]][2] == null ? "No precipitation for %MINUTE_VALUE min" : Capital((string)minutes[r[0]][2]) + " for %MINUTE_VALUE min";
            Func<int, string> phrase = limit => text(runs[0]).Replace("%MINUTE_VALUE", (Math.Min(runs[0][1], limit - 1) + 1).ToString(CultureInfo.InvariantCulture));
            return new JObject
            {
                ["Summary"] = new JObject { ["Phrase"] = phrase(120), ["Phrase_60"] = phrase(60) },
                ["Summaries"] = new JArray(runs.Select(r => new JObject
                {
                    ["StartMinute"] = r[0],
                    ["EndMinute"] = r[1],
                    ["CountMinute"] = r[1] - r[0] + 1,
                    ["MinuteText"] = text(r) + "ute",
                    ["MinutesText"] = text(r) + "utes"
                })),
                ["Intervals"] = intervals
            };
        }

        private static string Threshold(int dbz)
        {
            return dbz < 25 ? "LIGHT" : dbz < 35 ? "MODERATE" : dbz < 45 ? "HEAVY" : "SEVERE";
        }

        private static string Capital(string word)
        {
            return char.ToUpperInvariant(word[0]) + word.Substring(1);
        }

        #endregion
    }
}
