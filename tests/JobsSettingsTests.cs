/*
 * Drives the app through its view models against the shared test server to check the settings
 * switches, the lock-screen prompt and the tiles. Each test clears stored state for its locations,
 * starts the app through AppHost, runs commands on the UI thread with AppHost.OnUiThread, and
 * polls with Phone.WaitFor for effects that land later; a restart then shows what the first run
 * saved. Start and Restart both pass through Registered, which subscribes this instance to
 * LockScreenPromptMessage so _lockScreenPrompts counts prompts over both runs of a test. Dispose
 * unregisters that handler and clears the environment variables the tests set.
 */
using System;
using System.IO.IsolatedStorage;
using System.Linq;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GarroTo.Stubs.Servers;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models.Types;
using GarroTo.Windows.Phone;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Xunit;
using LockScreen = Windows.Phone.System.UserProfile.LockScreen;

namespace GarroTo.Tests
{
    /// <summary>Issue 8's jobs 13-15: the settings page's switches, live tiles, the lock screen.</summary>
    [Collection("server")]
    public class JobsSettingsTests : IDisposable
    {
        /// <summary>
        /// Lock-screen prompts seen in the current test; xUnit makes a new instance for each test,
        /// so it starts at zero.
        /// </summary>
        private int _lockScreenPrompts;

        /// <summary>
        /// Runs after each test: Messenger.Default is process-wide, so the handler must go, and the
        /// GPS position and lock-screen access answer must not reach later tests.
        /// </summary>
        public void Dispose()
        {
            Messenger.Default.Unregister(this);
            Environment.SetEnvironmentVariable("GARROTO_LOCKSCREEN_ACCESS", null);
            Environment.SetEnvironmentVariable("GARROTO_GPS", null);
        }

        private ViewModelLocator Restart()
        {
            return Registered(AppHost.Restart());
        }

        private ViewModelLocator Start()
        {
            return Registered(AppHost.Start());
        }

        /// <summary>
        /// Subscribes the prompt counter and hands the locator back unchanged, so Start and Restart
        /// return what AppHost gave.
        /// </summary>
        private ViewModelLocator Registered(ViewModelLocator locator)
        {
            Messenger.Default.Register<LockScreenPromptMessage>(this, m => _lockScreenPrompts++);
            return locator;
        }

        /// <summary>MainPage's OnNavigatedTo: the weather load that ends in the lock-screen message.</summary>
        private static void ShowMainPage(ViewModelLocator locator)
        {
            // Initialize is queued on the UI thread as the page would run it; the wait fails the
            // test if IsLoading is still true after WaitFor's ten seconds.
            AppHost.OnUiThread(() => locator.MainViewModel.Initialize());
            Assert.True(Phone.WaitFor(() => !locator.MainViewModel.IsLoading));
        }

        private static string PushApidFor(string locationId)
        {
            // Key of the last registration whose tags hold cityId:<id>, or null when none does;
            // registrations without tags are skipped.
            return StubServer.PushRegistrations.Where(r => r.Value.Tags != null && r.Value.Tags.Contains("cityId:" + locationId)).Select(r => r.Key).LastOrDefault();
        }

        /// <summary>
        /// The first test deletes this image up front, so its presence later shows that turning the
        /// live tile off drew it.
        /// </summary>
        private const string TileImage = "Shared/ShellContent/349727_large.jpg";

        /// <summary>Each switch as Settings.xaml.cs flips it: on, a restart, off, a restart.</summary>
        [Fact]
        public void SettingsSwitchesAreSavedAndReadBackAfterARestart()
        {
            var home = AppHost.Location("349727", LocationType.Home);
            Environment.SetEnvironmentVariable("GARROTO_GPS", home.Latitude + "," + home.Longitude);
            AppHost.Clean(home);
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                if (store.FileExists(TileImage)) store.DeleteFile(TileImage);
            // Registration keys from before the app starts, so the toast check counts only
            // registrations made by this test.
            var before = StubServer.PushRegistrations.Keys.ToList();
            var locator = Start();

            // The first pass turns every switch on and the second turns it off; each pass ends in
            // a restart, so the off pass starts from the saved on state.
            foreach (var on in new[] { true, false })
            {
                var settings = locator.SettingsViewModel;
                // Each switch is set as the page does it, the setting first and then its command
                // with the same value; toasts go by IsToastEnabledMessage instead of a command.
                AppHost.OnUiThread(() =>
                {
                    settings.Settings.IsGpsEnabled = on;
                    settings.OnGpsToggledCommand.Execute(on);
                    settings.OnFollowMeToggledCommand.Execute(on);
                    settings.Settings.IsLiveTileEnabled = on;
                    settings.OnLiveTileToggledCommand.Execute(on);
                    Messenger.Default.Send(new IsToastEnabledMessage { IsToastEnabled = on });
                });

                // The tile agent exists only while the live tile is on; an is test is false for a
                // missing task, so off expects it removed.
                Assert.Equal(on, ScheduledActionService.Find("task_tile_alerts") is ResourceIntensiveTask);
                // Toast on registers the home city with the push server; off drops the registration.
                Assert.True(Phone.WaitFor(() => (PushApidFor("349727") is string apid && !before.Contains(apid)) == on));
                if (!on)
                {
                    // Live tile off draws the static tile images the dead tiles show.
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                        Assert.True(Phone.WaitFor(() => store.FileExists(TileImage)));
                }

                locator = Restart();
                settings = locator.SettingsViewModel;

                // All four settings read back after the restart equal what the pass set, follow-me
                // included though only its command was run.
                Assert.Equal(new[] { on, on, on, on },
                    new[] { settings.Settings.IsGpsEnabled, settings.Settings.IsFollowMeEnabled, settings.Settings.IsLiveTileEnabled, settings.Settings.IsToastEnabled });
                // With GPS and follow-me on, the start locates the phone; its fix turns GPS on again,
                // so the switches go off after it.
                Assert.True(Phone.WaitFor(() => !locator.LocationViewModel.IsLocating));
            }
        }

        /// <summary>A declined lock-screen prompt is remembered: a restart's weather load does not ask again.</summary>
        [Fact]
        public void DeclinedLockScreenPromptIsNotAskedAgainAfterARestart()
        {
            AppHost.Clean(AppHost.Location("349727", LocationType.Home));
            ShowMainPage(Start());
            Assert.Equal(1, _lockScreenPrompts);

            var locator = Restart();
            ShowMainPage(locator);

            // Still one after the restart's load: the saved IsFirstLockScreenPrompt of false keeps
            // the prompt from coming back.
            Assert.Equal(1, _lockScreenPrompts);
            Assert.False(locator.SettingsViewModel.Settings.IsFirstLockScreenPrompt);
            Assert.False(locator.SettingsViewModel.Settings.IsLockScreenEnabled);
        }

        /// <summary>Pin the active location; deactivating and closing the app update the tiles.</summary>
        [Fact]
        public void PinnedTileIsUpdatedOnDeactivatingAndClosing()
        {
            AppHost.Clean(AppHost.Location("349727", LocationType.Home), AppHost.Location("347810"));
            var locator = Start();
            var locations = locator.LocationViewModel;
            AppHost.OnUiThread(() => locations.Initialize());
            AppHost.OnUiThread(() => locations.OnPinToStartCommand.Execute(locations.ActiveLocation));
            var pinned = Phone.Tile("/Views/MainPage.xaml?locationId=349727");
            // Pinning gives the static medium image from isolated storage.
            Assert.Equal("isostore:/Shared/ShellContent/349727_medium.jpg", ((FlipTileData)pinned.Data).BackgroundImage.OriginalString);

            AppHost.OnUiThread(() => locator.SettingsViewModel.OnLiveTileToggledCommand.Execute(true));
            AppHost.OnUiThread(() => PhoneApplicationService.Current.RaiseDeactivated());

            foreach (var tile in new[] { Phone.Tile("/"), pinned })
                Assert.True(Phone.WaitFor(() => ((FlipTileData)tile.Data).BackgroundImage.OriginalString
                    == "http://tilegen.example/w8api/phone8livetile/en-us/mediumCurrent/349727/US/NY/New%20York/False"));
            var deactivated = pinned.Data;

            AppHost.OnUiThread(() => PhoneApplicationService.Current.RaiseClosing());

            // Closing replaces the pinned tile's data again, seen as a new reference, and
            // terminates the app.
            Assert.True(Phone.WaitFor(() => pinned.Data != deactivated));
            Assert.True(System.Windows.Application.Current.IsTerminated);
        }

        /// <summary>The main page's load asks for lock-screen access once, sets the image and schedules the agent.</summary>
        [Fact]
        public void LockScreenAccessIsAskedOnceAndTheImageIsSet()
        {
            Environment.SetEnvironmentVariable("GARROTO_LOCKSCREEN_ACCESS", "Allow");
            AppHost.Clean(AppHost.Location("349727", LocationType.Home));
            var locator = Start();

            ShowMainPage(locator);

            Assert.True(Phone.WaitFor(() => LockScreen.GetImageUri() != null));
            Assert.Equal(1, _lockScreenPrompts);
            // The image file name starts with the 19 characters of LiveLockBackground_.
            Assert.Equal("LiveLockBackground_", LockScreen.GetImageUri().Segments.Last().Substring(0, 19));
            Assert.IsType<PeriodicTask>(ScheduledActionService.Find("task_lockscreen_alerts"));
            Assert.True(locator.SettingsViewModel.Settings.IsLockScreenEnabled);
        }
    }
}
