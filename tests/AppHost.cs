using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using System.Windows;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GarroTo.Windows.Models;
using GarroTo.Windows.Phone;
using GarroTo.Windows.Services;
using Microsoft.Phone.Shell;

namespace GarroTo.Tests
{
    /// <summary>Starts the app as the phone host does, on a clean store: App on the UI thread, then Launching.</summary>
    internal static class AppHost
    {
        /// <summary>Clears the app's store, SimpleIoc, the Messenger and the secondary tiles, then stores the locations given.</summary>
        public static void Clean(params LocationModel[] locations)
        {
            Stop();
            Phone.UnpinSecondaryTiles();
            var settings = IsolatedStorageSettings.ApplicationSettings;
            settings.Clear();
            settings["IsEulaAgreed"] = true;
            settings["NumberOfLocations"] = locations.Length;
            for (var i = 0; i < locations.Length; i++)
            {
                foreach (var property in typeof(LocationModel).GetProperties().Where(p => SavedFields.Contains(p.Name) && p.GetValue(locations[i]) != null))
                    settings["location" + i + "." + property.Name] = property.GetValue(locations[i]);
            }
            settings.Save();
        }

        private static readonly string[] SavedFields =
        {
            "LocationType", "DisplayName", "Nickname", "FullName", "Address", "AdminCode", "AdminDisplay", "CountryCode", "PostalCode",
            "LocationId", "Latitude", "LatitudeRaw", "Longitude", "LongitudeRaw", "GmtOffSet", "DmaId", "VideoCode", "MapCode", "StationCode", "HasMinuteCast"
        };

        /// <summary>A location as the location API gives it for a key.</summary>
        public static LocationModel Location(string key, Windows.Models.Types.LocationType type = Windows.Models.Types.LocationType.Default)
        {
            var location = new LocationDataService().GetLocationsByLocationKey(key).Result.Single();
            location.LocationType = type;
            return location;
        }

        /// <summary>Creates App, raises Launching and navigates to the start page (or the URI given); returns the Locator.</summary>
        public static ViewModelLocator Start(string startUri = "/Views/MainPage.xaml")
        {
            OnUiThread(() => new App());
            OnUiThread(() => PhoneApplicationService.Current.RaiseLaunching());
            OnUiThread(() => App.RootFrame.Navigate(new Uri(startUri, UriKind.Relative)));
            return (ViewModelLocator)Application.Current.Resources["Locator"];
        }

        /// <summary>A restart of the app: its store stays, its parts and messages go.</summary>
        public static ViewModelLocator Restart()
        {
            Stop();
            return Start();
        }

        /// <summary>Drops the app's parts and messages, on the UI thread after what the app left queued there.</summary>
        private static void Stop()
        {
            OnUiThread(() =>
            {
                SimpleIoc.Default.Reset();
                Messenger.Reset();
            });
        }

        public static void OnUiThread(Action action)
        {
            Exception error = null;
            var done = new ManualResetEventSlim();
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                try { action(); }
                catch (Exception exception) { error = exception; }
                finally { done.Set(); }
            });
            done.Wait();
            if (error != null) throw error;
        }
    }
}
