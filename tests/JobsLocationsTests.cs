/*
 * Drives the phone app from its start through AppHost. Each fact first calls Clean with the saved
 * locations it needs, then Start or Restart, which hand back the ViewModelLocator. Commands and
 * reads of view model state run on the UI thread through OnUiThread, and asynchronous outcomes are
 * polled with Phone.WaitFor. What was persisted is read back from IsolatedStorageSettings with
 * Stored, and a Restart shows that a change outlived the running app. Environment variables stand
 * in for the GPS fix, message box answers and network state; Dispose clears them so no fact leaks
 * them into the next.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using System.Windows;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using GarroTo.Windows.Phone;
using GarroTo.Windows.Phone.ViewModels;
using Xunit;

namespace GarroTo.Tests
{
    /// <summary>The app's jobs around locations, run from its start: the EULA, search, GPS and follow-me, the saved list.</summary>
    [Collection("server")]
    public class JobsLocationsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each fact and disposes it afterwards, so this reset runs
        /// after every fact, even when its asserts fail.
        /// </summary>
        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GARROTO_GPS", null);
            Environment.SetEnvironmentVariable("GARROTO_MESSAGEBOX", null);
            Environment.SetEnvironmentVariable("GARROTO_NETWORK", null);
        }

        /// <summary>New York as home, found earlier by the GPS: the app keeps the fix's raw position with it.</summary>
        private static LocationModel GpsHome()
        {
            // The two flags are or-ed, so the one saved entry counts both as home and as a place
            // found by GPS.
            var home = AppHost.Location("349727", LocationType.Home | LocationType.Gps);
            home.LatitudeRaw = "40.7128";
            home.LongitudeRaw = "-74.006";
            return home;
        }

        /// <summary>Reads the view models' state on the UI thread, where the app changes it.</summary>
        private static T Ui<T>(Func<T> read)
        {
            // The lambda assigns this captured local, which is returned once OnUiThread returns; a
            // non-default result needs the read to have run by then.
            var value = default(T);
            AppHost.OnUiThread(() => value = read());
            return value;
        }

        private static object Stored(string key)
        {
            // The Contains check turns a key not yet written into null instead of an indexer
            // failure, so polling predicates just stay false until the app saves it.
            var settings = IsolatedStorageSettings.ApplicationSettings;
            return Ui(() => settings.Contains(key) ? settings[key] : null);
        }

        [Fact]
        public void FirstRunAcceptingTheEulaIsSavedAndGoesOnToAddALocation()
        {
            AppHost.Clean();
            // Set after Clean so the app starts on the EULA, which the first assert confirms.
            IsolatedStorageSettings.ApplicationSettings["IsEulaAgreed"] = false;
            var locator = AppHost.Start();
            Assert.False(locator.SettingsViewModel.Settings.IsEulaAgreed);

            AppHost.OnUiThread(() => locator.SettingsViewModel.EulaAgreeButtonClicked.Execute(true));

            Assert.Equal("/Views/AddLocation.xaml", App.RootFrame.CurrentSource.ToString());
            // Restart builds a new locator from storage, so true here proves the acceptance was
            // saved and not only held in memory.
            Assert.True(AppHost.Restart().SettingsViewModel.Settings.IsEulaAgreed);
        }

        [Fact]
        public void SearchSuggestsAsTypedAndTheChosenCityIsSavedAndActive()
        {
            AppHost.Clean();
            var locator = AppHost.Start();
            var locations = locator.LocationViewModel;

            // The discard drops the returned task; the outcome is observed by polling LastCities
            // below.
            AppHost.OnUiThread(() => { var _ = locations.SuggestionsRequested("Den"); });
            Assert.True(Phone.WaitFor(() => locations.LastCities.Count == 1));
            Assert.Equal("347810", locations.LastCities[0].LocationId);

            AppHost.OnUiThread(() => locations.SuggestedResultChosen(locations.LastCities[0]));

            // Also waiting for LastCities to be empty confirms the choice cleared the suggestions,
            // not only that the active location changed.
            Assert.True(Phone.WaitFor(() => locations.ActiveLocation != null && locations.ActiveLocation.LocationId == "347810" && locations.LastCities.Count == 0));
            Assert.Equal("/Views/MainPage.xaml", App.RootFrame.CurrentSource.ToString());
            var restarted = AppHost.Restart().LocationViewModel;
            Assert.True(Phone.WaitFor(() => restarted.ActiveLocation != null));
            var saved = Ui(() => restarted.SavedLocations.Single());
            Assert.Equal("347810", saved.LocationId);
            // HasFlag allows other flags beside Home; the first saved location must at least carry
            // Home.
            Assert.True(saved.LocationType.HasFlag(LocationType.Home));
            // Latitude is kept as text, so the comparison is of strings, not numbers.
            Assert.Equal("39.7392", saved.Latitude);
        }

        [Fact]
        public void FollowMeShowsTheNearestPlaceAndLocateMeSavesIt()
        {
            AppHost.Clean(GpsHome());
            IsolatedStorageSettings.ApplicationSettings["IsGpsEnabled"] = true;
            IsolatedStorageSettings.ApplicationSettings["IsFollowMeEnabled"] = true;
            // The fix is near Denver while the only saved place is New York, so following the
            // phone has to change the active location.
            Environment.SetEnvironmentVariable("GARROTO_GPS", "39.74,-104.99");
            var locations = AppHost.Start().LocationViewModel;

            Assert.True(Phone.WaitFor(() => locations.ActiveLocation.LocationId == "347810"));
            Assert.True(locations.ActiveLocation.LocationType.HasFlag(LocationType.Gps));
            // Following the fix makes Denver active without saving it: the list still holds just
            // the home.
            Assert.Single(Ui(() => locations.SavedLocations.ToList()));

            AppHost.OnUiThread(() => locations.OnLocateMeGpsCommand.Execute(null));

            // 2.Equals(object) compares with the boxed int Stored returns and is simply false for
            // null, so the wait keeps polling until the count is written.
            Assert.True(Phone.WaitFor(() => 2.Equals(Stored("NumberOfLocations"))));
            // The new place is appended after the home at index 0.
            Assert.Equal("347810", Stored("location1.LocationId"));
            Assert.Equal("347810", locations.ActiveLocation.LocationId);
        }

        [Fact]
        public void FollowMeWithoutAFixShowsHomeAndNothingFails()
        {
            AppHost.Clean(GpsHome());
            IsolatedStorageSettings.ApplicationSettings["IsGpsEnabled"] = true;
            IsolatedStorageSettings.ApplicationSettings["IsFollowMeEnabled"] = true;

            // No GARROTO_GPS is set here, so follow-me starts with no fix.
            var locations = AppHost.Start().LocationViewModel;
            var errors = new List<Exception>();
            // Collects any exception that reaches the application unhandled, so the later check
            // can see failures raised by asynchronous work.
            Application.Current.UnhandledException += (sender, e) => errors.Add(e.ExceptionObject);

            Assert.True(Phone.WaitFor(() => locations.ActiveLocation.LocationId == "349727"));
            // Locating has to have ended, not hung, once the app falls back to home.
            Assert.False(locations.GetIsLocating());
            // Every view model hears of the active location and asks for a fix for its ad.
            Thread.Sleep(500);
            // Any exception raised while the view models handled the active location or asked for
            // a fix fails the fact here.
            Assert.Empty(errors);
        }

        [Fact]
        public void ManageLocationsShowsWeatherAndActivatesRenamesDeletesAndSetsHome()
        {
            AppHost.Clean(AppHost.Location("349727", LocationType.Home), AppHost.Location("347810"), AppHost.Location("623"));
            // Answers message boxes with OK, so prompts such as the delete's confirmation go
            // ahead.
            Environment.SetEnvironmentVariable("GARROTO_MESSAGEBOX", "OK");
            var locator = AppHost.Start();
            var locations = locator.LocationViewModel;
            AppHost.OnUiThread(() => locations.Initialize());

            // Waits until every saved place shows a temperature and the list has stopped loading
            // before checking alerts.
            Assert.True(Phone.WaitFor(() => locations.SavedLocations.All(l => !string.IsNullOrEmpty(l.CurrentConditionTemp)) && !locations.IsLoading));
            // Of the three, only New York, the home at index 0, has alerts.
            Assert.Equal(new[] { true, false, false }, Ui(() => locations.SavedLocations.Select(l => l.HasAlerts).ToArray()));

            AppHost.OnUiThread(() => locations.OnLocationTappedCommand.Execute(locations.SavedLocations[1]));
            Assert.True(Phone.WaitFor(() => locations.ActiveLocation.LocationId == "347810"));

            // Selecting by ID picks the target of the rename that follows.
            AppHost.OnUiThread(() => locations.OnLocationSelectedCommand.Execute("347810"));
            AppHost.OnUiThread(() => locations.OnSetNicknameCommand.Execute("Mile High"));
            // Read with no wait, so the rename is expected in storage as soon as the command
            // returns.
            Assert.Equal("Mile High", Stored("location1.Nickname"));
            Assert.Equal("347810", locations.ActiveLocation.LocationId);

            AppHost.OnUiThread(() => locations.OnLocationSelectedCommand.Execute("623"));
            AppHost.OnUiThread(() => locations.OnSetHomeLocationCommand.Execute(null));
            // Setting home moves Lyon to the front of the list and of the stored keys.
            Assert.Equal("623", Ui(() => locations.SavedLocations[0].LocationId));
            Assert.Equal("623", Stored("location0.LocationId"));
            Assert.True(((LocationType)Stored("location0.LocationType")).HasFlag(LocationType.Home));

            AppHost.OnUiThread(() => locations.OnLocationSelectedCommand.Execute("349727"));
            AppHost.OnUiThread(() => locations.OnDeleteSelectedCommand.Execute(null));
            // Deleting one of three leaves two.
            Assert.Equal(2, Stored("NumberOfLocations"));
            Assert.Equal("/Views/MyLocations.xaml", App.RootFrame.CurrentSource.ToString());

            var restarted = AppHost.Restart().LocationViewModel;
            Assert.True(Phone.WaitFor(() => restarted.ActiveLocation != null));
            // After restart, the stored order and nicknames survive: the new home first, then the
            // renamed Denver.
            Assert.Equal(new[] { "623:Lyon", "347810:Mile High" }, Ui(() => restarted.SavedLocations.Select(l => l.LocationId + ":" + l.Nickname).ToArray()));
        }

        [Fact]
        public void ASavedPlaceTappedOnTheMainPageBecomesActive()
        {
            AppHost.Clean(AppHost.Location("349727", LocationType.Home), AppHost.Location("347810"));
            var locations = AppHost.Start().LocationViewModel;
            Assert.True(Phone.WaitFor(() => locations.ActiveLocation != null));

            // As MainPage's saved-locations list runs the tap, with no other page opened before.
            AppHost.OnUiThread(() =>
            {
                var tapped = locations.SavedLocations[1];
                // The view model is resolved from the IoC container, as MainPage does. Should the
                // registered instance be another type, the as cast gives null and the next line
                // fails.
                var viewModel = SimpleIoc.Default.GetInstance<ILocationViewModel>() as LocationViewModel;
                // CanExecute is checked first, so a command that refuses the tap fails here
                // instead of silently doing nothing.
                Assert.True(viewModel.OnLocationTappedCommand != null && viewModel.OnLocationTappedCommand.CanExecute(tapped));
                viewModel.OnLocationTappedCommand.Execute(tapped);
            });

            Assert.True(Phone.WaitFor(() => locations.ActiveLocation.LocationId == "347810"));
        }

        [Fact]
        public void ANetworkDropWhileTheListsWeatherLoadsKeepsEveryPlace()
        {
            AppHost.Clean(AppHost.Location("349727", LocationType.Home), AppHost.Location("347810"), AppHost.Location("623"));
            var locations = AppHost.Start().LocationViewModel;
            Assert.True(Phone.WaitFor(() => locations.SavedLocations.All(l => !string.IsNullOrEmpty(l.CurrentConditionTemp)) && !locations.IsLoading));
            var failed = false;
            // The or-assignment keeps failed true once set. Only each message's newest log line is
            // inspected.
            Messenger.Default.Register<LogBufferChangedMessage>(this, m => failed |= m.LogBuffer.Last().Contains("Error getting current conditions"));

            // The rename starts the list's weather at New York; the network drops before Denver's turn.
            AppHost.OnUiThread(() =>
            {
                locations.OnLocationSelectedCommand.Execute("623");
                locations.OnSetNicknameCommand.Execute("Lyon");
                // All three steps share one UI-thread callback, so the network goes off before the
                // weather pass started by the rename can go past its first location.
                Environment.SetEnvironmentVariable("GARROTO_NETWORK", "off");
            });

            Assert.True(Phone.WaitFor(() => failed));
            // Even with a failed fetch, every place stays and the order is unchanged.
            Assert.Equal("349727 347810 623", Ui(() => string.Join(" ", locations.SavedLocations.Select(l => l.LocationId))));
            // Loading must be turned off despite the failure, or the list would show as loading
            // indefinitely.
            Assert.False(Ui(() => locations.IsLoading));
        }

        [Fact]
        public void AStartWithoutANetworkEndsTheListsLoading()
        {
            AppHost.Clean(AppHost.Location("349727", LocationType.Home), AppHost.Location("347810"));
            // The network is off before Start, so the first weather load fails from the outset.
            Environment.SetEnvironmentVariable("GARROTO_NETWORK", "off");

            var locations = AppHost.Start().LocationViewModel;

            Assert.True(Phone.WaitFor(() => locations.ActiveLocation != null));
            Assert.False(Ui(() => locations.IsLoading));
        }

        [Fact]
        public void AnAddressChosenAfterTheNetworkDropsIsSavedAndShown()
        {
            AppHost.Clean(AppHost.Location("349727", LocationType.Home));
            var locations = AppHost.Start().LocationViewModel;
            Assert.True(Phone.WaitFor(() => locations.ActiveLocation != null));

            // The address's place was found; the network drops before its weather is fetched.
            Environment.SetEnvironmentVariable("GARROTO_NETWORK", "off");
            // The lambda is async, so OnUiThread may return before AddLocation finishes; the
            // WaitFor below covers the rest.
            AppHost.OnUiThread(async () => await locations.AddLocation(39.7392, -104.9903, "1437 Bannock St, Denver, CO 80202"));

            Assert.True(Phone.WaitFor(() => locations.ActiveLocation.LocationId == "347810"));
            Assert.Equal(2, Stored("NumberOfLocations"));
            // The chosen address text is stored with the new location, at index 1, after the home.
            Assert.Equal("1437 Bannock St, Denver, CO 80202", Stored("location1.Address"));
        }

        [Fact]
        public void WithFollowMeOffLocateMeSavesAndShowsThePlaceAndAFixAtAnUnsavedPlaceChangesNothing()
        {
            AppHost.Clean(AppHost.Location("349727", LocationType.Home));
            // Home was found by a search: the app saves it with no raw GPS position.
            IsolatedStorageSettings.ApplicationSettings["location0.LatitudeRaw"] = null;
            IsolatedStorageSettings.ApplicationSettings["location0.LongitudeRaw"] = null;
            // GPS is on but follow-me is left unset, so only locate-me and incoming fixes move the
            // app.
            IsolatedStorageSettings.ApplicationSettings["IsGpsEnabled"] = true;
            Environment.SetEnvironmentVariable("GARROTO_GPS", "39.74,-104.99");
            var locations = AppHost.Start().LocationViewModel;
            Assert.True(Phone.WaitFor(() => locations.ActiveLocation != null));

            AppHost.OnUiThread(() => locations.OnLocateMeGpsCommand.Execute(null));

            // Locate-me saves the place of the fix as a second location.
            Assert.True(Phone.WaitFor(() => 2.Equals(Stored("NumberOfLocations"))));
            Assert.True(Phone.WaitFor(() => locations.ActiveLocation.LocationId == "347810"));

            // The phone moves to Lyon, saved nowhere: its fix comes in without the user asking.
            var located = false;
            // The log line with the Lyon latitude shows the fix was handled; the fact waits for it
            // before checking nothing changed.
            Messenger.Default.Register<LogBufferChangedMessage>(this, m => located |= m.LogBuffer.Last().Contains("User located at latitude: 45.76"));
            Environment.SetEnvironmentVariable("GARROTO_GPS", "45.76,4.84");
            // UserInitiated false marks the fix as one the user did not ask for.
            AppHost.OnUiThread(() => Messenger.Default.Send(new LocateMeGpsMessage { LocateMe = true, UserInitiated = false }));

            Assert.True(Phone.WaitFor(() => located));
            // A fix at an unsaved place leaves the active location where locate-me put it.
            Assert.Equal("347810", Ui(() => locations.ActiveLocation.LocationId));
            // The home must not be marked as found by GPS because of the fix.
            Assert.False(Ui(() => locations.SavedLocations[0].LocationType.HasFlag(LocationType.Gps)));
        }

        [Fact]
        public void ADeleteWhileTheListsWeatherLoadsStaysDeleted()
        {
            AppHost.Clean(AppHost.Location("349727", LocationType.Home), AppHost.Location("347810"), AppHost.Location("623"));
            Environment.SetEnvironmentVariable("GARROTO_MESSAGEBOX", "OK");
            var locations = AppHost.Start().LocationViewModel;
            AppHost.OnUiThread(() => locations.Initialize());
            Assert.True(Phone.WaitFor(() => !locations.IsLoading));
            var passes = 0;
            // Counts each pass that finishes loading the list with weather.
            Messenger.Default.Register<LocationsLoadedWithWeatherDataMessage>(this, m => passes++);

            // The rename starts the weather of the list at New York; the network drops and New York
            // is deleted before its weather is back, so only the rename's pass runs on.
            AppHost.OnUiThread(() =>
            {
                locations.OnLocationSelectedCommand.Execute("347810");
                locations.OnSetNicknameCommand.Execute("Mile High");
                Environment.SetEnvironmentVariable("GARROTO_NETWORK", "off");
                locations.OnLocationSelectedCommand.Execute("349727");
                locations.OnDeleteSelectedCommand.Execute(null);
            });

            // Only the rename's pass completes; the deletion while New York's weather was pending
            // must not start a second one.
            Assert.True(Phone.WaitFor(() => passes == 1));
            // The deleted New York stays gone after the pass that started before the delete ends.
            Assert.Equal("347810 623", Ui(() => string.Join(" ", locations.SavedLocations.Select(l => l.LocationId))));
        }
    }
}
