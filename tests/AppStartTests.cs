/*
 * Starts the app through AppHost on a cleared store and checks what the start leaves behind: the
 * Locator's view models, the services registered in SimpleIoc, one new tracking session, the push
 * listener and the frame's page. Other facts raise Deactivated and then Activated, navigate by a
 * page type, and start from a URI carrying a locationId, as a secondary tile does. The Collection
 * attribute puts the class in the xUnit collection named server, so its tests never run in
 * parallel with other classes of that collection.
 */
using System.Linq;
using GalaSoft.MvvmLight.Ioc;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Models.Types;
using GarroTo.Windows.Phone.ViewModels;
using Microsoft.Phone.Shell;
using Xunit;

namespace GarroTo.Tests
{
    /// <summary>006's start: App with its Locator, Launching, the resume, and a launch from a secondary tile.</summary>
    [Collection("server")]
    public class AppStartTests
    {
        [Fact]
        public void StartRegistersEveryPartAndLaunchingStartsPushAndTracking()
        {
            AppHost.Clean();
            // The session count is read before the start and compared after it, so sessions left
            // by earlier tests in the same run don't matter.
            var sessions = FlurryWP8SDK.Api.Sessions.Count;

            var locator = AppHost.Start();

            Assert.IsType<SettingsViewModel>(locator.SettingsViewModel);
            Assert.NotNull(locator.MainViewModel);
            Assert.NotNull(locator.LocationViewModel);
            Assert.NotNull(locator.MapsViewModel);
            Assert.NotNull(locator.LifestylesViewModel);
            Assert.NotNull(locator.AlertsViewModel);
            Assert.NotNull(locator.VideoViewModel);
            // SimpleIoc's GetInstance by type throws for a contract that was never registered, so
            // this loop fails on a missing service as well as on one of the wrong type.
            foreach (var contract in new[] { typeof(IPushNotificationService), typeof(ILoggingService), typeof(ITrackingService), typeof(IDialogService),
                typeof(INavigationService), typeof(ILocationDataService), typeof(IGeoCodeService), typeof(IWeatherDataService), typeof(IVideoFeedService),
                typeof(IMapTileService), typeof(IAlertDataService), typeof(ILockScreenService), typeof(ILiveTileService) })
                Assert.IsAssignableFrom(contract, SimpleIoc.Default.GetInstance(contract));
            Assert.Equal(sessions + 1, FlurryWP8SDK.Api.Sessions.Count);
            Assert.NotNull(((GarroTo.Windows.Services.ElnoNixPushNotificationService)SimpleIoc.Default.GetInstance<IPushNotificationService>()).RegistrationListener);
            Assert.Equal("/Views/MainPage.xaml", Windows.Phone.App.RootFrame.CurrentSource.ToString());
        }

        [Fact]
        public void ComingBackAfterDeactivationSetsUpTrackingAgain()
        {
            AppHost.Clean();
            AppHost.Start();
            var sessions = FlurryWP8SDK.Api.Sessions.Count;

            // Each event is raised in its own UI-thread action, and OnUiThread waits for each one,
            // so Activated runs only after Deactivated's handlers have finished.
            AppHost.OnUiThread(() => PhoneApplicationService.Current.RaiseDeactivated());
            AppHost.OnUiThread(() => PhoneApplicationService.Current.RaiseActivated());

            Assert.Equal(sessions + 1, FlurryWP8SDK.Api.Sessions.Count);
        }

        /// <summary>A page type, as a caller of Navigate(Type, parameter) passes it: its name is the page's.</summary>
        private sealed class Settings
        {
        }

        [Fact]
        public void NavigatingByAPageTypeOpensThatPage()
        {
            AppHost.Clean();
            AppHost.Start();

            // The check below expects the type's name, Settings, joined with the parameter ".xaml"
            // under /Views/, giving /Views/Settings.xaml.
            AppHost.OnUiThread(() => ((Windows.Phone.Services.NavigationService)SimpleIoc.Default.GetInstance<INavigationService>()).Navigate(typeof(Settings), ".xaml"));

            Assert.Equal("/Views/Settings.xaml", Windows.Phone.App.RootFrame.CurrentSource.ToString());
        }

        [Fact]
        public void LaunchFromASecondaryTileMakesItsLocationActive()
        {
            // Two locations are saved: 349727 as the home location and 347810 as a plain one, each
            // fetched by its key from the location service.
            AppHost.Clean(AppHost.Location("349727", LocationType.Home), AppHost.Location("347810"));

            var locator = AppHost.Start("/Views/MainPage.xaml?locationId=347810");

            // The active location may change after Start returns, so the test waits for it rather
            // than checking once; it must be the id from the start URI's query, not the home
            // location.
            Assert.True(Phone.WaitFor(() => locator.LocationViewModel.ActiveLocation.LocationId == "347810"));
            // Launching for a location that is already saved must not add it again: the two stored
            // by Clean stay two.
            Assert.Equal(2, locator.LocationViewModel.SavedLocations.Count);
        }
    }
}
