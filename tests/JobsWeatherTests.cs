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
            Assert.True(Phone.WaitFor(() => !locator.MainViewModel.IsLoading && locator.MainViewModel.Hourly != null && locator.MainViewModel.CurrentConditions != null));
            return locator;
        }

        // The minute passing: the 1-minute summary timer's handler, as the timer calls it on the UI thread.
        private static void MinutePasses(MainViewModel main)
        {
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

            Assert.True(Phone.WaitFor(() => main.CurrentConditions.TemperatureUnit == "C" && main.Hourly[0].PredictedTemperatureUnit == "C"));
            Assert.Equal("-1°", main.CurrentConditions.Temperature);
            Assert.Equal("24 km/h", main.CurrentConditions.WindSpeed);
            Assert.Equal(UnitsType.Metric, IsolatedStorageSettings.ApplicationSettings["UnitType"]);
        }
    }
}
