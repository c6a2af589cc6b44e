/*
 * Runs MainViewModel on the shared test server's weather data as the main pages do: current
 * conditions in both unit systems, paging through the 15 daily and 72 hourly forecasts, the
 * bindings of the hourly details page, the minute-cast countdown, the street address and an
 * address search that adds a location. StartMainPage sets up the stored locations, starts the app,
 * runs Initialize on the UI thread and waits until current conditions and hourly data are there,
 * so each test reads them at once. MinutePasses calls the private timer handler by reflection, so
 * each call moves the countdown one minute with no real wait.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Models.Types;
using GarroTo.Windows.Phone;
using GarroTo.Windows.Phone.ViewModels;
using Xunit;

namespace GarroTo.Tests
{
    /// <summary>Issue 8, jobs 5-8: current conditions, daily and hourly forecasts, minute cast, as the main pages run them.</summary>
    [Collection("server")]
    public class JobsWeatherTests
    {
        /// <summary>Starts the app on the locations given and runs MainPage's OnLoaded: MainViewModel.Initialize.</summary>
        private static ViewModelLocator StartMainPage(params Windows.Models.LocationModel[] locations)
        {
            AppHost.Clean(locations);
            var locator = AppHost.Start();
            AppHost.OnUiThread(() => locator.MainViewModel.Initialize());
            // All three must hold before returning, so tests can index Hourly and read
            // CurrentConditions with no null checks.
            Assert.True(Phone.WaitFor(() => !locator.MainViewModel.IsLoading && locator.MainViewModel.Hourly != null && locator.MainViewModel.CurrentConditions != null));
            return locator;
        }

        // The minute passing: the 1-minute summary timer's handler, as the timer calls it on the UI thread.
        private static void MinutePasses(MainViewModel main)
        {
            // Found by name among non-public instance methods; a rename makes GetMethod return
            // null and the invoke throw. It gets a null sender and EventArgs.Empty, as a tick
            // does.
            var tick = typeof(MainViewModel).GetMethod("OnMinuteCastSummaryTimerTick", BindingFlags.NonPublic | BindingFlags.Instance);
            AppHost.OnUiThread(() => tick.Invoke(main, new object[] { null, EventArgs.Empty }));
        }

        [Fact]
        public void CurrentConditionsInTheUnitsSetAndAgainAfterAUnitsChange()
        {
            var locator = StartMainPage(AppHost.Location("349727", LocationType.Home));
            var main = locator.MainViewModel;

            // New York's -1.1 °C and 24.1 km/h (rounded by the API), as the default imperial setting shows them.
            Assert.Equal("30°", main.CurrentConditions.Temperature);
            Assert.Equal("F", main.CurrentConditions.TemperatureUnit);
            Assert.Equal("15 mi/h", main.CurrentConditions.WindSpeed);

            // Settings page: the units picker's second entry.
            AppHost.OnUiThread(() => locator.SettingsViewModel.OnUnitsToggledCommand.Execute(true));

            // Both current conditions and the first hour must switch to C, so the change redid the
            // hourly data too, not only the current reading.
            Assert.True(Phone.WaitFor(() => main.CurrentConditions.TemperatureUnit == "C" && main.Hourly[0].PredictedTemperatureUnit == "C"));
            Assert.Equal("-1°", main.CurrentConditions.Temperature);
            Assert.Equal("24 km/h", main.CurrentConditions.WindSpeed);
            // The choice is saved under UnitType, which the restart below fetches with.
            Assert.Equal(UnitsType.Metric, IsolatedStorageSettings.ApplicationSettings["UnitType"]);

            // A restart of the app fetches in the units saved.
            main = AppHost.Restart().MainViewModel;
            // Initialize runs again as the page would after the restart.
            AppHost.OnUiThread(() => main.Initialize());
            // Waits on DailyForecasts too, since its unit is checked below.
            Assert.True(Phone.WaitFor(() => main.CurrentConditions != null && main.DailyForecasts != null));
            Assert.Equal("-1°", main.CurrentConditions.Temperature);
            Assert.Equal("C", main.DailyForecasts[0].PredictedTempsUnit);
        }

        [Fact]
        public void DailyForecastsOfFifteenDaysPagedToTheLastDayAndBack()
        {
            var main = StartMainPage(AppHost.Location("349727", LocationType.Home)).MainViewModel;

            Assert.True(Phone.WaitFor(() => main.DailyForecasts != null));
            Assert.Equal(15, main.DailyForecasts.Count);
            // Each day has its own high and its night's low (0.9 and -4.7 °C), and the next entry is the next day.
            Assert.Equal("34°/24°", main.DailyForecasts[0].PredictedTemps);
            Assert.Equal(main.DailyForecasts[0].Date.AddDays(1), main.DailyForecasts[1].Date);

            // MainPage's forecast list tap, then ForecastDetails' next and back buttons while they are enabled.
            AppHost.OnUiThread(() => main.SetActiveForecast(main.DailyForecasts[0]));
            Assert.False(main.IsPreviousForecastPageAvailable);
            // Steps one index per call while the next button would be enabled; from index 0 that
            // is 14 steps, ending on index 14, shown 1-based as 15/15.
            while (main.IsNextForecastPageAvailable)
                AppHost.OnUiThread(() => main.SetActiveForecast(main.ActiveForecastIndex + 1));
            Assert.Equal("15/15", main.ActiveForecastPaging);
            Assert.Same(main.DailyForecasts[14], main.ActiveForecast);
            // Back to index 0, shown as 1/15, where the previous button turns off.
            while (main.IsPreviousForecastPageAvailable)
                AppHost.OnUiThread(() => main.SetActiveForecast(main.ActiveForecastIndex - 1));
            Assert.Equal("1/15", main.ActiveForecastPaging);
            Assert.Same(main.DailyForecasts[0], main.ActiveForecast);
        }

        [Fact]
        public void HourlyForecastsPagedToTheLastHourAndBack()
        {
            var main = StartMainPage(AppHost.Location("349727", LocationType.Home)).MainViewModel;

            Assert.Equal(72, main.Hourly.Count);
            // 72 consecutive hours: the last entry is 71 hours after the first.
            Assert.Equal(main.Hourly[0].Date.AddHours(71), main.Hourly[71].Date);

            // MainPage's hourly list tap, then HourlyDetails' next and back buttons while they are enabled.
            AppHost.OnUiThread(() => main.SetActiveHourly(main.Hourly[0]));
            Assert.False(main.IsPreviousHourlyPageAvailable);
            while (main.IsNextHourlyPageAvailable)
                AppHost.OnUiThread(() => main.SetActiveHourly(main.ActiveHourlyIndex + 1));
            // Index 71, shown 1-based over the count.
            Assert.Equal("72/72", main.ActiveHourlyPaging);
            Assert.Same(main.Hourly[71], main.ActiveHourly);
            while (main.IsPreviousHourlyPageAvailable)
                AppHost.OnUiThread(() => main.SetActiveHourly(main.ActiveHourlyIndex - 1));
            Assert.Equal("1/72", main.ActiveHourlyPaging);
            Assert.Same(main.Hourly[0], main.ActiveHourly);
        }

        [Fact]
        public void HourlyDetailsBindsMembersThatHoldTheActiveHoursValues()
        {
            var locator = StartMainPage(AppHost.Location("349727", LocationType.Home));
            AppHost.OnUiThread(() => locator.MainViewModel.SetActiveHourly(locator.MainViewModel.Hourly[0]));
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test binary's folder until the one holding the app project is
            // found, to read the page's XAML source.
            while (!Directory.Exists(Path.Combine(dir.FullName, "006_GarroToWindowsPhone")))
                dir = dir.Parent;
            var xaml = File.ReadAllText(Path.Combine(dir.FullName, "006_GarroToWindowsPhone/src/Views/HourlyDetails.xaml"));

            // The page's DataContext is the Locator's property it names; every binding path below it must give a value.
            var source = typeof(ViewModelLocator).GetProperty(Regex.Match(xaml, @"DataContext=""\{Binding (\w+), Source=\{StaticResource Locator\}\}""").Groups[1].Value);
            Assert.NotNull(source);
            var context = source.GetValue(locator);
            // The path of every {Binding in the page, minus MainViewModel, which names a Locator
            // property rather than a path under the context.
            var paths = Regex.Matches(xaml, @"\{Binding ([\w.]+)").Cast<Match>().Select(m => m.Groups[1].Value).Where(p => p != "MainViewModel").ToList();
            // Pins the page's binding count, so adding or dropping a binding changes this number.
            Assert.Equal(19, paths.Count);
            foreach (var path in paths)
            {
                object value = context;
                // Follows the dotted path one property at a time from the context; a missing
                // property fails with the path as message, and the end value must not be null.
                foreach (var name in path.Split('.'))
                {
                    var property = value.GetType().GetProperty(name);
                    Assert.True(property != null, path);
                    value = property.GetValue(value);
                }
                Assert.True(value != null, path);
            }
        }

        [Fact]
        public void MinuteCastIntervalsCountdownStreetAddressAndAnAddressSearchThatAddsALocation()
        {
            var main = StartMainPage(AppHost.Location("349727", LocationType.Home)).MainViewModel;

            // New York: 45 minutes of moderate snow, then 75 without.
            Assert.True(main.HasMinuteCast);
            // One interval per minute for 120 minutes: index 44 is minute 45, the last with snow,
            // and index 45 the first without.
            Assert.Equal(120, main.MinuteCastIntervals.Count);
            Assert.Equal("/Assets/MinuteCast/snow_medium.png", main.MinuteCastIntervals[44].Icon);
            Assert.Equal("/Assets/MinuteCast/no_precipitation.png", main.MinuteCastIntervals[45].Icon);
            // Quarter marks of the 120-minute span.
            Assert.Equal(new[] { "30", "60", "90" }, new[] { main.MinuteCastIntervalFirstQuarterLabel, main.MinuteCastIntervalSecondQuarterLabel, main.MinuteCastIntervalThirdQuarterLabel });
            Assert.Equal("Snow for 45 minutes", main.MinuteCastSummary);
            MinutePasses(main);
            Assert.Equal("Snow for 44 minutes", main.MinuteCastSummary);

            // The MinuteCast page: the street address on load, then a search and a chosen result.
            string address = null;
            // The result is set only when the awaited lookup finishes, so the test polls for it.
            AppHost.OnUiThread(async () => address = await main.GetStreetAddressFromLatLong());
            Assert.True(Phone.WaitFor(() => address != null));
            Assert.Equal("20 W 34th St, New York, NY 10001", address);
            AppHost.OnUiThread(() => main.RequstLocationSuggestions("Springfield"));
            Assert.True(Phone.WaitFor(() => main.GeoLocations != null));
            Assert.Equal(new[] { "100 Main St, Springfield, PA 00000", "12 Harbour Rd, Springfield, ON N0L 2J0", "8 High St, Springfield, England CM1 7AA" }, main.GeoLocations.Select(g => g.Name));
            AppHost.OnUiThread(() => main.RequstLocationSuggestions("Bannock"));
            // GeoLocations is already set from the first search, so the wait is on the one Bannock
            // result replacing the three.
            Assert.True(Phone.WaitFor(() => main.GeoLocations.Count == 1));
            var chosen = main.GeoLocations[0];
            // Lat and Lon are converted with the invariant culture, so text with a decimal point
            // reads the same whatever the machine's culture.
            AppHost.OnUiThread(async () => await SimpleIoc.Default.GetInstance<ILocationViewModel>().AddLocation(
                Convert.ToDouble(chosen.Lat, CultureInfo.InvariantCulture), Convert.ToDouble(chosen.Lon, CultureInfo.InvariantCulture), chosen.Name));

            // Adding the location makes it active and loads its weather; 347810 is the Bannock
            // result's location.
            Assert.True(Phone.WaitFor(() => main.ActiveLocation.LocationId == "347810" && !main.IsLoading));
            Assert.Equal("1437 Bannock St, Denver, CO 80202", main.ActiveLocation.Address);
            Assert.Equal("No precipitation for 120 minutes", main.MinuteCastSummary);
            var store = IsolatedStorageSettings.ApplicationSettings;
            // Storage now holds two locations; the new one is saved at index 1 with its street
            // address.
            Assert.Equal(2, store["NumberOfLocations"]);
            Assert.Equal("347810", store["location1.LocationId"]);
            Assert.Equal("1437 Bannock St, Denver, CO 80202", store["location1.Address"]);
        }

        [Fact]
        public void MinuteCastCountdownGoesOnToTheNextSummaryAndStopsAfterTheLast()
        {
            var main = StartMainPage(AppHost.Location("349727", LocationType.Home)).MainViewModel;

            // 44 ticks take 45 minutes of snow down to 1, with the singular minute.
            for (var minute = 1; minute <= 44; minute++)
                MinutePasses(main);
            Assert.Equal("Snow for 1 minute", main.MinuteCastSummary);
            // The 45th tick ends the snow and moves to the next summary: 120 - 45 = 75 minutes
            // without.
            MinutePasses(main);
            Assert.Equal("No precipitation for 75 minutes", main.MinuteCastSummary);
            // Ticks 46 to 119 bring 75 down to 1; the 120th, past the last summary, leaves it at 1
            // minute.
            for (var minute = 46; minute <= 120; minute++)
                MinutePasses(main);
            Assert.Equal("No precipitation for 1 minute", main.MinuteCastSummary);
        }

        [Fact]
        public void StreetAddressOfAnotherActiveLocationIsSavedWithItAndNotWithTheFirst()
        {
            var locator = StartMainPage(AppHost.Location("349727", LocationType.Home), AppHost.Location("623"));
            var main = locator.MainViewModel;
            var locations = locator.LocationViewModel;
            // MyLocations: Lyon tapped.
            AppHost.OnUiThread(() => { locations.Initialize(); locations.OnLocationTappedCommand.Execute(locations.SavedLocations[1]); });
            Assert.True(Phone.WaitFor(() => main.ActiveLocation.LocationId == "623" && !main.IsLoading));

            string address = null;
            AppHost.OnUiThread(async () => address = await main.GetStreetAddressFromLatLong());
            Assert.True(Phone.WaitFor(() => address != null));

            var store = IsolatedStorageSettings.ApplicationSettings;
            // The lookup's address is stored with the active location, index 1, and location0's
            // address stays empty.
            Assert.Equal("20 Place Bellecour, Lyon, Auvergne-Rhône-Alpes 69002", store["location1.Address"]);
            Assert.Equal("", store["location0.Address"]);
        }

        [Fact]
        public void HourlyDetailsOfTheSameHourAfterARefreshShowTheNewHour()
        {
            var locator = StartMainPage(AppHost.Location("349727", LocationType.Home));
            var main = locator.MainViewModel;
            // Opened on the first hour before the units change.
            AppHost.OnUiThread(() => main.SetActiveHourly(main.Hourly[0]));

            AppHost.OnUiThread(() => locator.SettingsViewModel.OnUnitsToggledCommand.Execute(true));
            Assert.True(Phone.WaitFor(() => main.Hourly[0].PredictedTemperatureUnit == "C"));
            // After the refresh, opening the first hour again must make ActiveHourly that same
            // current entry, by reference.
            AppHost.OnUiThread(() => main.SetActiveHourly(main.Hourly[0]));

            Assert.Same(main.Hourly[0], main.ActiveHourly);
        }

        [Fact]
        public void SunnyConditionsAnimateTheSunNotTheClearNight()
        {
            // Beijing's current condition is code 1, sunny.
            var main = StartMainPage(AppHost.Location("101924", LocationType.Home)).MainViewModel;

            // Code 1 maps to the Sunny condition the page animates.
            Assert.Equal(1, main.CurrentConditions.WeatherCode);
            Assert.Equal(WeatherConditionType.Sunny, main.ActiveWeatherCondition);
        }
    }
}
