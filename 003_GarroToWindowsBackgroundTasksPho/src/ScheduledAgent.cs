/*
 * Runs as the phone's periodic background agent: it reads settings and saved locations from
 * isolated storage, may resolve the device position to a single location, then refreshes pinned
 * live tiles and the lock screen in turn. OnInvoke fills the Settings and Locations fields, and
 * both dispatcher blocks read them along with the GPS result. One ManualResetEvent keeps the two
 * dispatcher blocks in order: each block sets it in a finally, and OnInvoke waits, resets, waits
 * again, and only then calls NotifyComplete. Failures in any stage are swallowed, so the next
 * stage still runs.
 */
using System.Diagnostics;
using System.Windows;
using Microsoft.Phone.Scheduler;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using System.Threading;
using GarroTo.Windows.BackgroundTasks.Phone.Services;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using Microsoft.Phone.Shell;
using Windows.Devices.Geolocation;

namespace GarroTo.Windows.BackgroundTasks.Phone
{
    public class ScheduledAgent : ScheduledTaskAgent
    {
        /// <summary>
        /// LoadSettings assigns the same ApplicationSettings store again, and every
        /// GetValueOrDefault call reads through this field.
        /// </summary>
        private IsolatedStorageSettings _isoStorageSettings;
        protected SettingsModel Settings;
        protected ObservableCollection<LocationModel> Locations;
        
        public ScheduledAgent()
        {
            _isoStorageSettings = IsolatedStorageSettings.ApplicationSettings;

            // The handler is attached through the dispatcher, so the subscription happens on the
            // UI thread after the constructor has returned.
            Deployment.Current.Dispatcher.BeginInvoke(delegate
            {
                Application.Current.UnhandledException += UnhandledException;
            });
        }

        // Code to execute on Unhandled Exceptions
        private static void UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // This only pauses an attached debugger; the exception is not marked handled here.
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }
        
        /// <summary>
        /// Declared async void so the GPS awaits can run; the mre waits below then hold the agent
        /// until both dispatcher blocks finish.
        /// </summary>
        protected async override void OnInvoke(ScheduledTask task)
        {
            var mre = new ManualResetEvent(false);
            LocationModel currentGpsLocation = null;
            // Settings must be loaded before the GPS check and both dispatcher blocks, because all
            // of them read it.
            Settings = LoadSettings();

            Locations = LoadLocations();

            // Both flags must be on; with either one off, currentGpsLocation stays null and the
            // saved locations drive the tiles and the lock screen.
            if (Settings.IsGpsEnabled && Settings.IsFollowMeEnabled)
            {
                // A failed fix or lookup leaves currentGpsLocation null, so the saved locations are used.
                try
                {
                    CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
                    CancellationToken token = cts.Token;

                    var geolocator = new Geolocator();

                    // The token gives up after 10 seconds, so a slow fix leaves the rest of the
                    // phone's 25 seconds for the tiles and the lock screen.
                    Geoposition geoposition = await geolocator.GetGeopositionAsync().AsTask(token);

                    var latitude = geoposition.Coordinate.Latitude;

                    var longitude = geoposition.Coordinate.Longitude;

                    var locationDataService = new LocationDataService();
                    locationDataService.SetLanguageCode(Settings.Language.IsoCode);
                    var locationsByLatLon = await locationDataService.GetLocationsByLatLon(latitude, longitude);
                    // Only an unambiguous match is used: zero or several results leave the GPS
                    // location unset.
                    currentGpsLocation = locationsByLatLon.Count == 1 ? locationsByLatLon[0] : null;
                    if (currentGpsLocation != null)
                    {
                        // The OR keeps any flags the lookup already set and adds the GPS marker.
                        currentGpsLocation.LocationType |= LocationType.CurrentGpsLocation;
                    }
                }
                catch (Exception)
                {
                }
            }
            
            // The finally sets mre even when the tile update throws, so the WaitOne below cannot
            // hang on a failure.
            Deployment.Current.Dispatcher.BeginInvoke(delegate
            {
                try
                {
                    var backgroundLiveTileService = new BackgroundLiveTileService();
                    backgroundLiveTileService.SetIsMetric(Settings.UnitType == UnitsType.Metric);
                    backgroundLiveTileService.SetLanguageIsoCode(Settings.Language.IsoCode);
                    backgroundLiveTileService.SetIsGpsEnabled(Settings.IsGpsEnabled);
                    backgroundLiveTileService.SetLocations(Locations);
                    backgroundLiveTileService.SetCurrentGpsLocation(currentGpsLocation);
                    backgroundLiveTileService.Update();
                }
                catch (Exception)
                {
                }
                finally
                {
                    mre.Set();
                }
            });

            mre.WaitOne();

            // Without this reset, the second WaitOne would return at once instead of waiting for
            // the lock-screen block.
            mre.Reset();

            // The delegate is async, so its finally runs only after the awaited lock-screen Update
            // completes or fails; mre is set at that point.
            Deployment.Current.Dispatcher.BeginInvoke(async delegate
            {
                try
                {
                    LocationModel homeLocation = currentGpsLocation;
                    if (homeLocation == null)
                    {
                        // There is no break, so the last favorite wins: with favorites at indexes
                        // 1 and 3, homeLocation ends up as Locations[3].
                        for (int i = 0; i < Locations.Count; i++)
                        {
                            if (Locations[i].LocationType.HasFlag(LocationType.FavoriteLocation))
                            {
                                homeLocation = Locations[i];
                            }
                        }

                        if (homeLocation == null)
                        {
                            // On an empty list this index throws; the catch absorbs it and the
                            // finally still releases mre.
                            homeLocation = Locations[0];
                        }
                    }

                    var lockScreenAzureService = new BackgroundLockScreenAzureService();
                    lockScreenAzureService.SetSettings(Settings);
                    lockScreenAzureService.SetHomeLocation(homeLocation);
                    await lockScreenAzureService.Update();
                }
                catch (Exception)
                {
                    //don't think we really care on this one
                }
                finally
                {
                    mre.Set();
                }
            });

            mre.WaitOne();

            NotifyComplete();
        }

        /// <summary>
        /// Starts from a fresh model, so its defaults stand in for any missing key. If a stored
        /// value has the wrong type, the cast throws and the catch returns the model with the
        /// fields read up to that point and defaults after it.
        /// </summary>
        public SettingsModel LoadSettings()
        {
            var model = new SettingsModel();

            try
            {
                _isoStorageSettings = IsolatedStorageSettings.ApplicationSettings;

                model.Language = new LanguageModel
                {
                    Id = GetValueOrDefault<int>("LanguageId", model.Language.Id),
                    IsoCode = GetValueOrDefault<string>("LanguageIsoCode", model.Language.IsoCode),
                };

                model.IsLiveTileEnabled = GetValueOrDefault<bool>("IsLiveTileEnabled", true);
                model.IsLockScreenEnabled = GetValueOrDefault<bool>("IsLockScreenEnabled", false);
                model.UnitType = GetValueOrDefault<UnitsType>("UnitType", UnitsType.English);

                model.IsGpsEnabled = GetValueOrDefault<bool>("IsGpsEnabled", false);

                model.IsFollowMeEnabled = GetValueOrDefault<bool>("IsFollowMeEnabled", false);
            }
            catch (Exception)
            {
            }

            return model;
        }

        /// <summary>
        /// Rebuilds the Locations field as well as returning it. With NumberOfLocations = 2 it
        /// reads location0.LocationType, location0.DisplayName and so on, then location1.*; any
        /// missing field becomes LocationManager or an empty string.
        /// </summary>
        private ObservableCollection<LocationModel> LoadLocations()
        {
            Locations = new ObservableCollection<LocationModel>();
            
            var numOfLocations = GetValueOrDefault<int>("NumberOfLocations", 0);

            for (var i = 0; i < numOfLocations; i++)
            {
                var Key = "location" + i;

                var location = new LocationModel
                {
                    LocationType = GetValueOrDefault<LocationType>(Key + ".LocationType", LocationType.LocationManager),
                    DisplayName = GetValueOrDefault<string>(Key + ".DisplayName", ""),
                    Nickname = GetValueOrDefault<string>(Key + ".Nickname", ""),
                    AdminCode = GetValueOrDefault<string>(Key + ".AdminCode", ""),
                    CountryCode = GetValueOrDefault<string>(Key + ".CountryCode", ""),
                    LocationId = GetValueOrDefault<string>(Key + ".LocationId", "")
                };

                Locations.Add(location);
            }
            
            return Locations;
        }

        /// <summary>
        /// Returns the default only when the key is absent; a present value is cast directly, so a
        /// stored value of another type throws to the caller.
        /// </summary>
        public TValueType GetValueOrDefault<TValueType>(string key, TValueType defaultValue)
        {
            if (!_isoStorageSettings.Contains(key))
            {
                return defaultValue;
            }

            return (TValueType)_isoStorageSettings[key];
        }
    }
}
