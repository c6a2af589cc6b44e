using System;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;
using GarroTo.Windows.BackgroundTasks.Phone;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using GarroTo.Windows.Services.Phone;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Windows.Phone.System.UserProfile;
using Xunit;

namespace GarroTo.Tests
{
    /// <summary>003's background agent, run as the phone's scheduler runs it, on the settings the app stored.</summary>
    [Collection("server")]
    public class BackgroundAgentTests : IDisposable
    {
        public BackgroundAgentTests()
        {
            Phone.UnpinSecondaryTiles();
            Environment.SetEnvironmentVariable("GARROTO_LOCKSCREEN_ACCESS", "Granted");
        }

        public void Dispose()
        {
            Phone.UnpinSecondaryTiles();
            Environment.SetEnvironmentVariable("GARROTO_LOCKSCREEN_ACCESS", null);
            Environment.SetEnvironmentVariable("GARROTO_GPS", null);
        }

        /// <summary>Stores the settings and locations under the keys the app's SettingsViewModel writes.</summary>
        private static void Store(bool isGpsFollowMe, params LocationModel[] locations)
        {
            var settings = IsolatedStorageSettings.ApplicationSettings;
            settings["LanguageId"] = 1;
            settings["LanguageIsoCode"] = "en-us";
            settings["UnitType"] = UnitsType.Metric;
            settings["IsGpsEnabled"] = isGpsFollowMe;
            settings["IsFollowMeEnabled"] = isGpsFollowMe;
            settings["NumberOfLocations"] = locations.Length;
            for (var i = 0; i < locations.Length; i++)
            {
                settings["location" + i + ".LocationType"] = locations[i].LocationType;
                settings["location" + i + ".DisplayName"] = locations[i].DisplayName;
                settings["location" + i + ".Nickname"] = locations[i].Nickname;
                settings["location" + i + ".AdminCode"] = locations[i].AdminCode;
                settings["location" + i + ".CountryCode"] = locations[i].CountryCode;
                settings["location" + i + ".LocationId"] = locations[i].LocationId;
            }
            settings.Save();
        }

        private static bool RunAgent()
        {
            var task = new PeriodicTask("task_lockscreen_alerts");
            return new ScheduledAgent().Invoke(task);
        }

        private static string TileImage(string navigationUri)
        {
            return ((FlipTileData)Phone.Tile(navigationUri).Data).BackgroundImage.OriginalString;
        }

        [Fact]
        public void AgentUpdatesEveryTileAndTheLockScreenAndCompletes()
        {
            var denver = Phone.Location("347810", "Denver", "US", "CO", LocationType.Default);
            Store(false, Phone.Location("349727", "New York", "US", "NY", LocationType.Home), denver);
            new LiveTileService().PinTile(denver, false);
            LockScreen.SetImageUri(null);

            Assert.True(RunAgent());

            Assert.Contains("/349727/US/NY/New%20York/True", TileImage("/"));
            Assert.Contains("/347810/US/CO/Denver/True", TileImage("/Views/MainPage.xaml?locationId=347810"));
            Assert.Equal("ms-appdata:///local/LiveLockBackground_A.jpg", LockScreen.GetImageUri().ToString());
            Assert.Equal(480 * 800, Phone.JpegPixels("LiveLockBackground_A.jpg"));
        }

        /// <summary>
        /// With no home location, the primary tile has no location and is left as it was, the other
        /// tiles are still updated, and the lock screen shows the first location.
        /// </summary>
        [Fact]
        public void AgentWithoutHomeLocationSkipsThePrimaryTileAndShowsTheFirstLocation()
        {
            var denver = Phone.Location("347810", "Denver", "US", "CO", LocationType.Default);
            Store(false, denver);
            new LiveTileService().PinTile(denver, false);
            Phone.Tile("/").Update(new FlipTileData { Title = "as it was" });
            LockScreen.SetImageUri(null);

            Assert.True(RunAgent());

            Assert.Equal("as it was", Phone.Tile("/").Data.Title);
            Assert.Contains("/347810/US/CO/Denver/True", TileImage("/Views/MainPage.xaml?locationId=347810"));
            Assert.Equal("ms-appdata:///local/LiveLockBackground_A.jpg", LockScreen.GetImageUri().ToString());
        }

        /// <summary>
        /// With GPS and follow-me on, the primary tile shows the place the phone is at; with no
        /// fix (location off), it shows the home location and the agent still completes.
        /// </summary>
        [Fact]
        public void AgentFollowsThePhonesPositionWhenItHasOne()
        {
            Store(true, Phone.Location("347810", "Denver", "US", "CO", LocationType.Home));

            Assert.True(RunAgent());

            Assert.Contains("/347810/US/CO/Denver/True", TileImage("/"));

            Environment.SetEnvironmentVariable("GARROTO_GPS", "40.71,-74.0");

            Assert.True(RunAgent());

            Assert.Contains("/349727/US/NY/New%20York/True", TileImage("/"));
        }

        /// <summary>
        /// A home location whose name holds a hash sign still gets its lock screen and tile images:
        /// the name stays one segment of the image URLs.
        /// </summary>
        [Fact]
        public void AgentKeepsANameWithAHashSignInOneSegment()
        {
            Store(false, Phone.Location("349727", "New York #2", "US", "NY", LocationType.Home));
            LockScreen.SetImageUri(null);

            Assert.True(RunAgent());

            Assert.Equal("ms-appdata:///local/LiveLockBackground_A.jpg", LockScreen.GetImageUri()?.ToString());
            Assert.EndsWith("/349727/US/NY/New%20York%20%232/True", TileImage("/"));
        }

        /// <summary>The agent's location lookups write the coordinates invariantly on a phone set to French.</summary>
        [Fact]
        public async Task AgentLocationLookupsWriteInvariantCoordinatesUnderACommaCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                var service = new GarroTo.Windows.BackgroundTasks.Phone.Services.LocationDataService();
                var lyon = Assert.Single(await service.GetLocationsByLocationKey("623"));
                var newYork = Assert.Single(await service.GetLocationsByLatLon(40.71, -74.0));

                Assert.Equal(45.764, Convert.ToDouble(lyon.Latitude, CultureInfo.InvariantCulture));
                Assert.Equal(4.8357, Convert.ToDouble(lyon.Longitude, CultureInfo.InvariantCulture));
                Assert.Equal(40.7128, Convert.ToDouble(newYork.Latitude, CultureInfo.InvariantCulture));
                Assert.Equal(-74.006, Convert.ToDouble(newYork.Longitude, CultureInfo.InvariantCulture));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
