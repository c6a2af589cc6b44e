/*
 * Runs the app's page view models from a fresh start through AppHost and checks what each page
 * shows for the active location. Each fact seeds saved locations, starts the app, and runs page
 * calls on the UI thread. Settled polls a condition, then makes one empty hop to the UI thread, so
 * work already queued there finishes before the asserts read state. Activate taps a saved location
 * the way MyLocations does, which lets facts check that alerts and partner branding follow the
 * change. AssertFrames reads each map frame's time from its tile URL and checks spacing,
 * visibility and the shown time.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using GarroTo.Windows.Models.Types;
using GarroTo.Windows.Phone;
using GarroTo.Windows.Phone.ViewModels;
using Xunit;

namespace GarroTo.Tests
{
    /// <summary>Issue 8's page jobs, run from the app's start: alerts, lifestyles, maps, videos and DMA co-branding.</summary>
    [Collection("server")]
    public class JobsPagesTests
    {
        [Fact]
        public void AlertsOfTheActiveLocationAreGroupedBySourceAndFollowIt()
        {
            AppHost.Clean(AppHost.Location("349727", LocationType.Home), AppHost.Location("347810"));
            var locator = AppHost.Start();
            var alerts = locator.AlertsViewModel;
            AppHost.OnUiThread(() => alerts.Initialize());

            Assert.True(Settled(() => alerts.AlertsGroups.Single().AlertsGroupItems.Count == 2));
            var group = alerts.AlertsGroups.Single();
            // Both of New York's alerts come from one source, so they form a single group under
            // that source's name.
            Assert.Equal("National Weather Service", group.Title);
            Assert.Equal(new[] { "Winter Storm Warning", "Wind Advisory" }, group.AlertsGroupItems.Select(a => a.Title));
            Assert.Equal("/Assets/AlertIcons/WSW.jpg", group.AlertsGroupItems[0].ThumbnailUrl);
            Assert.All(group.AlertsGroupItems.SelectMany(a => a.Areas), area => Assert.StartsWith("until ", area.EndTimeDescription));
            // Brooklyn's warning ends six hours before Manhattan's: each area shows its own end.
            var warning = group.AlertsGroupItems[0].Areas;
            Assert.NotEqual(warning[0].EndTimeDescription, warning[1].EndTimeDescription);

            // Denver has no alerts: the list of the new active location is empty.
            Activate(locator, "347810");
            // With no alerts, the group list becomes empty rather than holding a group with no
            // items.
            Assert.True(Settled(() => alerts.AlertsGroups.Count == 0));
        }

        [Fact]
        public void LifestyleIndicesOfTheActiveLocation()
        {
            AppHost.Clean(AppHost.Location("347810", LocationType.Home));
            var locator = AppHost.Start();
            var lifestyles = locator.LifestylesViewModel;
            Assert.True(Settled(() => lifestyles.ActiveLocation.LocationId == "347810"));

            AppHost.OnUiThread(() =>
            {
                // The ad section is set as this page would set it before fetching.
                lifestyles.Advertisement480X80.Section = "lifestyle";
                lifestyles.GetLifestyles(lifestyles.ActiveLocation.LocationId);
            });

            Assert.True(Settled(() => lifestyles.Lifestyles != null));
            // English gets the first 11 of the day's indices.
            Assert.Equal(11, lifestyles.Lifestyles.Count);
            Assert.False(lifestyles.IsHuafengIndicesVisible);
            var running = lifestyles.Lifestyles[0];
            Assert.Equal("Running Forecast", running.Name);
            Assert.Equal(8.7, running.Value);
            Assert.Equal("Excellent for running", running.Text);
        }

        [Fact]
        public void MapsShowTheNewestRadarAndSatelliteFramesOfTheActiveLocation()
        {
            AppHost.Clean(AppHost.Location("349727", LocationType.Home));
            var locator = AppHost.Start();
            var maps = locator.MapsViewModel;
            // Five tile layers must be built before Initialize is called.
            Assert.True(Settled(() => maps.TileLayers.Count == 5));
            AppHost.OnUiThread(() =>
            {
                maps.Initialize();
                maps.Advertisement480X80.Section = "maps-detail";
            });

            Assert.True(maps.HasRadarSupport);
            Assert.Equal(MapTileLayerType.Radar, maps.MapTileLayer);
            // Radar is the default layer, with frames five minutes apart.
            AssertFrames(maps, "radar/L2Radar", 5);

            AppHost.OnUiThread(() => maps.SetSatelliteActive());
            // The wait covers all five layers switching to the satellite path, not only the first.
            Assert.True(Settled(() => maps.TileLayers.Count == 5 && maps.TileLayers.All(l => l.TileSource.Contains("/satellite/SatConUs/"))));
            Assert.Equal(MapTileLayerType.ChannelVisible, maps.MapTileLayer);
            // Satellite frames are fifteen minutes apart.
            AssertFrames(maps, "satellite/SatConUs", 15);

            AppHost.OnUiThread(() => maps.SetRadarActive());
            Assert.True(Settled(() => maps.TileLayers.Count == 5 && maps.TileLayers.All(l => l.TileSource.Contains("/radar/L2Radar/"))));
            Assert.Equal(MapTileLayerType.Radar, maps.MapTileLayer);
        }

        [Fact]
        public void MapsWithoutANetworkStopLoading()
        {
            AppHost.Clean(AppHost.Location("349727", LocationType.Home));
            Environment.SetEnvironmentVariable("GARROTO_NETWORK", "off");
            try
            {
                var maps = AppHost.Start().MapsViewModel;

                Assert.True(Settled(() => maps.ActiveLocation != null));
                // Without a network, loading has to stop once the active location is known.
                Assert.False(maps.IsLoading);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GARROTO_NETWORK", null);
            }
        }

        /// <summary>Five frames a layer interval apart, the newest one shown, its time in the location's own time (UTC-5).</summary>
        private static void AssertFrames(MapsViewModel maps, string layer, int interval)
        {
            // The group captures the four-digit HHmm from each tile URL, and {0}, {1} and {2} are
            // matched as literal template placeholders. A URL that does not match gives an empty
            // group, and ParseExact then throws, failing the fact.
            var frames = maps.TileLayers.Select(l => Regex.Match(l.TileSource, "^http://maptiles.tileprovider.example/tiles/" + layer + "/(\\d{4})/\\{0\\}/\\{1\\}_\\{2\\}.png$").Groups[1].Value)
                .Select(hhmm => DateTime.ParseExact(hhmm, "HHmm", null)).ToList();
            // Zip pairs each frame with the one before it, and adding 1440 then taking the
            // remainder wraps midnight. For 23:55 followed by 00:05, the raw difference is -1430
            // minutes, and (-1430 + 1440) % 1440 gives 10.
            Assert.All(frames.Skip(1).Zip(frames, (next, previous) => ((next - previous).TotalMinutes + 1440) % 1440), minutes => Assert.Equal(interval, minutes));
            Assert.Equal(new[] { false, false, false, false, true }, maps.TileLayers.Select(l => l.Visible));
            // Index 4 is the newest of the five frames, the only visible one.
            Assert.Equal(4, maps.FrameNumber);
            // The URL time is shifted back five hours to the location's local time. A frame at
            // 1730 should show 12:30 PM, with the AM/PM mark taken from the current culture.
            Assert.Equal(frames[4].AddHours(-5).ToString("h:mm tt"), maps.FrameTime);
        }

        [Fact]
        public void VideosOfTheActiveLocationsRegion()
        {
            AppHost.Clean(AppHost.Location("349727", LocationType.Home));
            var locator = AppHost.Start();
            var video = locator.VideoViewModel;
            Assert.True(Settled(() => video.ActiveLocation != null));

            AppHost.OnUiThread(() =>
            {
                video.Advertisement480X80.Section = "video";
                video.GetVideos();
            });

            Assert.True(Settled(() => video.Videos != null));
            Assert.Equal(new[] { "New York: a raw, windy day", "Storms move east" }, video.Videos.Select(v => v.Name));
            // Short descriptions over 50 characters are cut to 50 and marked.
            Assert.Equal("Rain and wind along the coast through the evening ...", video.Videos[0].ShortDescription);
            // The video URL ends with the region's path and clip file.
            Assert.EndsWith("/NEWYORK/401.mp4", video.Videos[0].VideoUrl);
            Assert.False(video.IsLoading);
        }

        [Fact]
        public void ALocationInAKnownDmaGetsItsPartner()
        {
            AppHost.Clean(AppHost.Location("349727", LocationType.Home), AppHost.Location("623"));
            var locator = AppHost.Start();
            var main = locator.MainViewModel;
            Assert.True(Settled(() => main.ActiveLocation != null));

            AppHost.OnUiThread(() => main.Initialize());

            Assert.True(Settled(() => main.IsDmaCobranded));
            Assert.Equal(501, main.DmaCobranding.MarketID);
            Assert.Equal("http://m.newyork-partner.example/weather", main.DmaCobranding.MobileUrl);
            Assert.True(main.IsPartnership);
            // The video page shares the main page's partner branding for the same location.
            Assert.True(locator.VideoViewModel.IsDmaCobranded);

            // Lyon is in no DMA: the partner goes with the change of active location.
            Activate(locator, "623");
            Assert.True(Settled(() => !main.IsDmaCobranded));
            // Leaving the DMA keeps the cobranding object but clears its URL, so reads of
            // MobileUrl do not throw.
            Assert.Null(main.DmaCobranding.MobileUrl);
            Assert.False(main.IsPartnership);
        }

        /// <summary>Waits for the condition, then for the UI thread's work in hand (the rest of the awaited call, a message's other recipients).</summary>
        private static bool Settled(Func<bool> condition)
        {
            var met = Phone.WaitFor(condition);
            // The empty action returns only after the UI thread reaches it, so work queued before
            // it has run by then.
            AppHost.OnUiThread(() => { });
            // Whether the condition was met is returned even after a timeout, so the caller's
            // Assert.True reports the failure.
            return met;
        }

        /// <summary>A tap on a saved location in MyLocations.</summary>
        private static void Activate(ViewModelLocator locator, string locationId)
        {
            var locations = locator.LocationViewModel;
            // Single throws unless exactly one saved location has the ID, so a wrong ID fails at
            // the tap.
            AppHost.OnUiThread(() => locations.OnLocationTappedCommand.Execute(locations.SavedLocations.Single(l => l.LocationId == locationId)));
        }
    }
}
