/*
 * Exercises the phone services directly, without starting the app: LiveTileService pinning,
 * lookup, deletion and live or static updates, both services' scheduled agents,
 * LockScreenAzureService's image and access prompt, and DialogService's rating prompt. The
 * services get settings, locations and the active location from the default messenger, so each
 * test creates the service and then sends those messages, as LiveTiles does. Environment variables
 * choose the GPS position, the lock-screen access answer and the message-box button; the
 * constructor and Dispose unpin secondary tiles and clear those variables so each test starts from
 * the primary tile alone. The static Phone helper reads tiles and images back and waits on
 * asynchronous results for these and the other test classes.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using GarroTo.Windows.Services.Phone;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Windows.Phone.System.UserProfile;
using Xunit;

namespace GarroTo.Tests
{
    /// <summary>008's phone services (tiles, scheduled agents, lock screen, dialogs) on the phone stand-in.</summary>
    [Collection("server")]
    public class PhoneServicesTests : IDisposable
    {
        /// <summary>
        /// New York as home and Denver as a plain location, built fresh for each test.
        /// </summary>
        private readonly LocationModel _home = Phone.Location("349727", "New York", "US", "NY", LocationType.Home);
        private readonly LocationModel _other = Phone.Location("347810", "Denver", "US", "CO", LocationType.Default);

        public PhoneServicesTests()
        {
            Phone.UnpinSecondaryTiles();
        }

        public void Dispose()
        {
            Phone.UnpinSecondaryTiles();
            Messenger.Default.Unregister(this);
            Environment.SetEnvironmentVariable("GARROTO_LOCKSCREEN_ACCESS", null);
            Environment.SetEnvironmentVariable("GARROTO_MESSAGEBOX", null);
            Environment.SetEnvironmentVariable("GARROTO_GPS", null);
        }

        /// <summary>
        /// Creates the service, then sends settings with the given units and both locations.
        /// </summary>
        private ILiveTileService LiveTiles(UnitsType units)
        {
            var service = new LiveTileService();
            Messenger.Default.Send(new SettingsLoadedMessage { Settings = new SettingsModel { UnitType = units } });
            Messenger.Default.Send(new LocationsLoadedMessage { Locations = new ObservableCollection<LocationModel> { _home, _other } });
            return service;
        }

        [Fact]
        public void PinnedLocationIsFoundPinnedUntilUnpinned()
        {
            var service = LiveTiles(UnitsType.Metric);

            // The pin's second argument shows as the last segment of the image URL: True here,
            // False for the pins made with false below.
            service.PinTile(_other, true);

            Assert.True(service.GetIsPinned(_other));
            Assert.False(service.GetIsPinned(_home));
            var tile = Phone.Tile("/Views/MainPage.xaml?locationId=347810");
            Assert.Contains("/347810/US/CO/Denver/True", ((FlipTileData)tile.Data).BackgroundImage.OriginalString);

            Assert.True(service.DeletePinnedTile(_other));
            Assert.False(service.GetIsPinned(_other));
            // Deleting again finds no tile and returns false.
            Assert.False(service.DeletePinnedTile(_other));
        }

        /// <summary>An id that begins a pinned location's id is another location, not pinned.</summary>
        [Fact]
        public void LocationWhoseIdBeginsAPinnedIdIsNotPinned()
        {
            var service = LiveTiles(UnitsType.Metric);
            // 34781 begins 347810; the checks below show ids are matched whole, not by their
            // start.
            var prefix = Phone.Location("34781", "Prefix", "US", "CO", LocationType.Default);

            service.PinTile(_other, true);

            Assert.False(service.GetIsPinned(prefix));
            Assert.False(service.DeletePinnedTile(prefix));
            Assert.True(service.GetIsPinned(_other));
        }

        [Fact]
        public void UpdateMakesEveryTileLiveOrStatic()
        {
            var service = LiveTiles(UnitsType.Imperial);
            service.PinTile(_other, false);

            // Live: the primary tile takes the home location's live images and name, and the
            // pinned tile the live wide image.
            service.Update(true);

            var primary = (FlipTileData)Phone.Tile("/").Data;
            Assert.StartsWith("http://tilegen.example/w8api/phone8livetile/en-us/smallcurrent/349727/US/NY/New%20York/False", primary.SmallBackgroundImage.OriginalString);
            Assert.Equal("New York", primary.BackContent);
            var secondary = (FlipTileData)Phone.Tile("/Views/MainPage.xaml?locationId=347810").Data;
            Assert.Contains("/347810/US/CO/Denver/False", secondary.WideBackgroundImage.OriginalString);

            // Static: the app title, stored medium and large images, and no back text.
            service.Update(false);

            primary = (FlipTileData)Phone.Tile("/").Data;
            Assert.Equal("GarroTo.com", primary.Title);
            Assert.Equal("isostore:/Shared/ShellContent/349727_medium.jpg", primary.BackgroundImage.OriginalString);
            Assert.Null(primary.BackContent);
            secondary = (FlipTileData)Phone.Tile("/Views/MainPage.xaml?locationId=347810").Data;
            Assert.Equal("isostore:/Shared/ShellContent/347810_large.jpg", secondary.WideBackgroundImage.OriginalString);
        }

        /// <summary>
        /// With GPS and follow-me on, the primary tile shows the place the phone is at; with no fix,
        /// the primary tile is left as it was and the other tiles are still updated.
        /// </summary>
        [Fact]
        public void UpdateFollowsThePhonesPositionWhenItHasOne()
        {
            var service = new LiveTileService();
            // Only Denver is loaded; the primary tile is preset so an untouched tile can be told
            // apart.
            Messenger.Default.Send(new SettingsLoadedMessage { Settings = new SettingsModel { IsGpsEnabled = true, IsFollowMeEnabled = true } });
            Messenger.Default.Send(new LocationsLoadedMessage { Locations = new ObservableCollection<LocationModel> { _other } });
            service.PinTile(_other, false);
            Phone.Tile("/").Update(new FlipTileData { Title = "as it was" });

            // GARROTO_GPS is unset here, as each test's Dispose clears it, so there is no fix.
            service.Update(true);

            Assert.True(Phone.WaitFor(() => ((FlipTileData)Phone.Tile("/Views/MainPage.xaml?locationId=347810").Data).BackgroundImage.OriginalString.Contains("/347810/US/CO/Denver/False")));
            Assert.Equal("as it was", Phone.Tile("/").Data.Title);

            // With a fix at these coordinates, the primary tile turns to New York, 349727, though
            // only Denver was loaded.
            Environment.SetEnvironmentVariable("GARROTO_GPS", "40.71,-74.0");
            service.Update(true);

            Assert.True(Phone.WaitFor(() => ((FlipTileData)Phone.Tile("/").Data).BackgroundImage.OriginalString.Contains("/349727/US/NY/New%20York/False")));
        }

        [Fact]
        public void ResetSchedulesBothAgentTasksOnce()
        {
            ILiveTileService liveTiles = new LiveTileService();
            ILockScreenService lockScreen = new LockScreenAzureService();

            // Each reset runs twice; Find still returns one enabled task of the expected type
            // under each name.
            liveTiles.ResetPeriodicAgent();
            lockScreen.ResetPeriodicAgent();
            liveTiles.ResetPeriodicAgent();
            lockScreen.ResetPeriodicAgent();

            Assert.True(Assert.IsType<ResourceIntensiveTask>(ScheduledActionService.Find("task_tile_alerts")).IsEnabled);
            Assert.True(Assert.IsType<PeriodicTask>(ScheduledActionService.Find("task_lockscreen_alerts")).IsEnabled);

            liveTiles.StopPeriodicAgent();

            Assert.Null(ScheduledActionService.Find("task_tile_alerts"));
            Assert.NotNull(ScheduledActionService.Find("task_lockscreen_alerts"));
        }

        [Fact]
        public void LockScreenUpdateDownloadsTheHomeImageAndSetsIt()
        {
            Environment.SetEnvironmentVariable("GARROTO_LOCKSCREEN_ACCESS", "Granted");
            var service = new LockScreenAzureService();
            Messenger.Default.Send(new SettingsLoadedMessage { Settings = new SettingsModel { UnitType = UnitsType.Metric } });
            Messenger.Default.Send(new ActiveLocationMessage { ActiveLocation = _home });
            Messenger.Default.Send(new ActiveLocationMessage { ActiveLocation = _other });

            // Two updates in a row write the two file names in turn.
            for (var i = 0; i < 2; i++)
            {
                // The URI before this update, so the wait sees the new one set.
                var before = LockScreen.GetImageUri();

                service.Update(_other);

                Assert.True(Phone.WaitFor(() => LockScreen.GetImageUri() != before));
                var fileName = LockScreen.GetImageUri().ToString().Replace("ms-appdata:///local/", "");
                Assert.Matches("^LiveLockBackground_[AB].jpg$", fileName);
                // The downloaded image is 480 by 800, 384000 pixels.
                Assert.Equal(480 * 800, Phone.JpegPixels(fileName));
            }
        }

        [Fact]
        public async Task LockScreenAccessIsAskedForOnlyOnTheFirstPrompt()
        {
            var prompts = 0;
            Messenger.Default.Register<LockScreenPromptMessage>(this, m => prompts++);
            // With IsFirstLockScreenPrompt false, no prompt is shown and access is false even
            // though the answer would allow it.
            var settings = new SettingsModel { IsFirstLockScreenPrompt = false };
            ILockScreenService service = new LockScreenAzureService();
            Messenger.Default.Send(new SettingsLoadedMessage { Settings = settings });
            Environment.SetEnvironmentVariable("GARROTO_LOCKSCREEN_ACCESS", "Allow");

            Assert.False(await service.HasLockScreenAccess());
            Assert.Equal(0, prompts);

            // The same settings object, already sent, now allows the first prompt.
            settings.IsFirstLockScreenPrompt = true;

            Assert.True(await service.HasLockScreenAccess());
            Assert.Equal(1, prompts);
            // The granted access makes the app the lock-screen provider.
            Assert.True(LockScreenManager.IsProvidedByCurrentApplication);
        }

        [Fact]
        public void RatingPromptOpensTheStoreOnlyOnOk()
        {
            var asked = 0;
            Messenger.Default.Register<RatingsPromptDateChangedMessage>(this, m => asked++);
            IDialogService dialogs = new DialogService();
            // Count of shown tasks so far, to tell whether Cancel launched one.
            var shown = ShownTasks.All.Count;

            Environment.SetEnvironmentVariable("GARROTO_MESSAGEBOX", "Cancel");
            // Cancel still sends the prompt-date message but opens no store review.
            dialogs.ShowPromptUserForRating();

            Assert.Equal(1, asked);
            Assert.Equal(shown, ShownTasks.All.Count);

            Environment.SetEnvironmentVariable("GARROTO_MESSAGEBOX", "OK");
            // OK sends it again and shows a MarketplaceReviewTask.
            dialogs.ShowPromptUserForRating();

            Assert.Equal(2, asked);
            Assert.IsType<MarketplaceReviewTask>(ShownTasks.All.Last());
        }
    }

    /// <summary>Reads the phone stand-in's state back for the tests.</summary>
    internal static class Phone
    {
        public static LocationModel Location(string id, string name, string country, string admin, LocationType type)
        {
            // The one name serves as both display name and nickname.
            return new LocationModel { LocationId = id, DisplayName = name, Nickname = name, CountryCode = country, AdminCode = admin, LocationType = type };
        }

        public static ShellTile Tile(string navigationUri)
        {
            // Single throws unless exactly one active tile has this URI, so a lookup also checks
            // the tile is pinned.
            return ShellTile.ActiveTiles.Single(tile => tile.NavigationUri.ToString() == navigationUri);
        }

        public static void UnpinSecondaryTiles()
        {
            // The first active tile is taken as the primary and kept; every later one is deleted.
            foreach (var tile in ShellTile.ActiveTiles.Skip(1))
            {
                tile.Delete();
            }
        }

        public static bool WaitFor(Func<bool> condition)
        {
            // Polls the condition for up to ten seconds and returns false on timeout for the
            // caller to assert; an exception counts as false, so conditions may read values not
            // yet set.
            return SpinWait.SpinUntil(() =>
            {
                try
                {
                    return condition();
                }
                catch (Exception)
                {
                    return false;
                }
            }, TimeSpan.FromSeconds(10));
        }

        /// <summary>Width times height of a JPEG in the app's store, from its frame header.</summary>
        public static int JpegPixels(string fileName)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var file = store.OpenFile(fileName, System.IO.FileMode.Open))
            {
                // ReadExactly fills the array with the whole file.
                var bytes = new byte[file.Length];
                file.ReadExactly(bytes);
                // First baseline start-of-frame marker, 0xFF 0xC0; the range ends nine bytes short
                // of the end so sof + 8 stays in the array, and First throws if there is no such
                // marker.
                var sof = Enumerable.Range(0, bytes.Length - 9).First(i => bytes[i] == 0xFF && bytes[i + 1] == 0xC0);
                // After the marker come a 2-byte length and a precision byte, then big-endian
                // height and width: 800 high is 3*256+32 and 480 wide is 1*256+224, giving 384000.
                return (bytes[sof + 5] * 256 + bytes[sof + 6]) * (bytes[sof + 7] * 256 + bytes[sof + 8]);
            }
        }
    }
}
