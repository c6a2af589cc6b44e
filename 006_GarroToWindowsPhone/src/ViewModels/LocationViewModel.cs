/*
 * Keeps the app's list of saved places, the place shown as active and the place picked for
 * editing, and keeps them in step with other view models through MvvmLight messages. A
 * LocationsLoadedMessage hands in the list. Its handler chooses an active place, then fetches
 * weather and alerts for each entry and broadcasts a LocationsLoadedWithWeatherDataMessage.
 * Commands and search callbacks add, delete, rename, pin or re-home places, and most edits
 * rebroadcast the list. A LocateMeGpsMessage starts a Geolocator fix. The fix is matched to a
 * saved place by coordinates or looked up by latitude and longitude, then added or made active on
 * the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using GarroTo.Windows.Services;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Windows.Devices.Geolocation;

namespace GarroTo.Windows.Phone.ViewModels
{
    public class LocationViewModel : CaltetoViewModelBase, ILocationViewModel
    {
        /// <summary>
        /// Geolocator.MovementThreshold is in meters, so PositionChanged fires only after the
        /// device moves about 1250 m.
        /// </summary>
        private const int GpsMovementThreshold = 1250;
        /// <summary>
        /// Each scheduled agent's name is this prefix followed by the location id, which gives
        /// every place its own task.
        /// </summary>
        private const string PeriodicTaskName = "SecondaryTilePeriodicAgent";
        private ObservableCollection<LocationModel> _lastCities;
        public ObservableCollection<LocationModel> LastCities
        {
            get { return _lastCities; }
            set
            {
                _lastCities = value;
                // This setter has no equality check, so assigning the same collection instance
                // still raises PropertyChanged and makes bound lists re-read it.
                RaisePropertyChanged("LastCities");
            }
        }
        private ObservableCollection<LocationModel> _savedLocations;
        public ObservableCollection<LocationModel> SavedLocations
        {
            get { return _savedLocations; }
            set
            {
                // A collection handed in by a LocationsLoadedMessage is stored in the backing
                // field directly, so that path raises no SavedLocations notification.
                if (_savedLocations == value)
                    return;
                _savedLocations = value;
                RaisePropertyChanged("SavedLocations");
            }
        }
        private LocationModel _activeLocation;
        public LocationModel ActiveLocation
        {
            get { return _activeLocation; }
            set
            {
                if (_activeLocation == value)
                    return;
                _activeLocation = value;
                RaisePropertyChanged("ActiveLocation");
                // The message is queued on the UI dispatcher, so receivers get it after the
                // current handler finishes and always on the UI thread.
                Deployment.Current.Dispatcher.BeginInvoke(() => Messenger.Default.Send(new ActiveLocationMessage { ActiveLocation = _activeLocation }));
            }
        }
        private LocationModel _selectedLocation;

        public LocationModel SelectedLocation
        {
            get { return _selectedLocation; }
            set
            {
                if (_selectedLocation == value)
                    return;
                _selectedLocation = value;
                RaisePropertyChanged("SelectedLocation");
            }
        }

        private bool _isLocationSelected;

        public bool IsLocationSelected
        {
            get { return _isLocationSelected; }
            set
            {
                if (_isLocationSelected == value)
                    return;
                _isLocationSelected = value;
                RaisePropertyChanged("IsLocationSelected");
            }
        }
        private bool _isLocating;
        public bool IsLocating
        {
            get { return _isLocating; }
            set
            {
                // This setter has no equality check, so setting the same value still raises a
                // notification.
                _isLocating = value;
                RaisePropertyChanged("IsLocating");
            }
        }

        private Geolocator _geolocator;
        /// <summary>
        /// A new source is made on each GeolocateUser call, and AddGpsLocation clears it in its
        /// finally block.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        public RelayCommand OnAddLocationClickedCommand { get; set; }
        public RelayCommand<LocationModel> OnLocationTappedCommand { get; set; }
        public RelayCommand<string> OnLocationSelectedCommand { get; set; }
        public RelayCommand OnDeleteSelectedCommand { get; set; }
        public RelayCommand<string> OnSetNicknameCommand { get; set; }
        public RelayCommand<LocationModel> OnPinToStartCommand { get; set; }
        public RelayCommand OnSetHomeLocationCommand { get; set; }
        private bool _isDeletable;

        public bool IsDeletable
        {
            get { return _isDeletable; }
            set
            {
                if (_isDeletable == value)
                    return;
                _isDeletable = value;
                // This flag is recomputed as Count != 1 after every list change, so the last
                // remaining place cannot be deleted. Example: two places give true, one gives
                // false.
                RaisePropertyChanged("IsDeletable");
            }
        }

        private PeriodicTask _periodicTask;
        private bool _isLoading;

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (_isLoading == value) return;
                _isLoading = value;
                RaisePropertyChanged("IsLoading");
            }
        }

        protected ILocationDataService LocationDataService;
        protected IAlertDataService AlertService;
        /// <summary>
        /// This comparer decides what counts as "already saved" in the Contains checks that guard
        /// adding from search and from GPS.
        /// </summary>
        private readonly LocationModelComparer _locationModelComparer = new LocationModelComparer();

        public LocationViewModel()
        {
            // True until SetDefaultLaunch says otherwise. It lets a GPS fix or an offline start
            // pick the active place on a normal launch.
            _isDefaultLaunch = true;
            LocationDataService = SimpleIoc.Default.GetInstance<ILocationDataService>();
            WeatherDataService = SimpleIoc.Default.GetInstance<IWeatherDataService>();
            AlertService = SimpleIoc.Default.GetInstance<IAlertDataService>();
            InitializeCommands();
            InitializeMessenger();

            // The backing field is not initialised here, so this check does nothing unless the
            // base constructor has already filled it. The real value comes from the
            // LocationsLoadedMessage handler.
            if (SavedLocations != null)
            {
                IsDeletable = (SavedLocations.Count != 1);
            }
        }

        public sealed override void Initialize()
        {
            base.Initialize();
            // Rebuilds every command object after base initialisation and replaces the ones the
            // constructor made.
            InitializeCommands();
        }

        private void InitializeCommands()
        {
            OnAddLocationClickedCommand = new RelayCommand(() =>
            {
                NavigationService.Navigate("AddLocation");
            });
            OnLocationTappedCommand = new RelayCommand<LocationModel>((location) =>
            {
                // An empty list means there is nothing to activate, so the tap neither changes the
                // active place nor navigates.
                if (SavedLocations.Count == 0)
                    return;
                var locationId = location.LocationId;
                SetActiveLocation(locationId);
                
                NavigationService.Navigate("MainPage");
            });

            OnLocationSelectedCommand = new RelayCommand<string>((locationId) =>
            {
                // If no entry has the id, index stays 0 and the first saved place is selected.
                var index = 0;
                for (var i = 0; i < _savedLocations.Count; i++)
                {
                    if (_savedLocations[i].LocationId != locationId) continue;
                    index = i;
                    break;
                }

                SelectedLocation = _savedLocations[index];
            });
            OnSetNicknameCommand = new RelayCommand<string>((nickname) =>
            {
                if (_selectedLocation == null)
                    return;
                // Falls back to index 0 when no entry matches the selected id, so the first place
                // would be renamed.
                var selectedIndex = 0;
                var locationId = _selectedLocation.LocationId;
                for (var i = 0; i < _savedLocations.Count; i++)
                {
                    if (_savedLocations[i].LocationId != locationId) continue;
                    selectedIndex = i;
                    break;
                }

                // An empty or null nickname resets the name to the place's DisplayName instead of
                // storing a blank.
                _savedLocations[selectedIndex].Nickname = (string.IsNullOrEmpty(nickname))
                    ? _savedLocations[selectedIndex].DisplayName
                    : nickname;
                // Rebroadcasting the same collection lets listeners pick up the changed nickname,
                // since editing a property of an item raises no collection change.
                Messenger.Default.Send(new LocationsLoadedMessage { Locations = _savedLocations });
            });

            OnDeleteSelectedCommand = new RelayCommand(() =>
            {
                if (_selectedLocation == null)
                    return;
                // Nothing is removed unless the confirmation dialog returns true.
                var doDelete = SimpleIoc.Default.GetInstance<IDialogService>().ShowRemoveLocationDialog();
                if (!doDelete)
                    return;
                var index = 0;
                var locationId = _selectedLocation.LocationId;
                for (var i = 0; i < _savedLocations.Count; i++)
                {
                    if (_savedLocations[i].LocationId != locationId) continue;
                    index = i;
                    break;
                }

                // The tile is removed while the entry is still in the list, because RemoveAt on
                // the next line drops the collection's reference to it.
                SimpleIoc.Default.GetInstance<ILiveTileService>().DeletePinnedTile(_savedLocations[index]);
                SavedLocations.RemoveAt(index);
                Messenger.Default.Send(new LocationsLoadedMessage { Locations = _savedLocations });

                SelectedLocation = null;
                // After a delete the count can reach 1, and that disables further deletes.
                IsDeletable = (_savedLocations.Count != 1);
                SimpleIoc.Default.GetInstance<INavigationService>().Navigate("MyLocations");
            });
            // The current live-tile setting is passed on, so the pinned tile is created with or
            // without live updates to match it.
            OnPinToStartCommand = new RelayCommand<LocationModel>((location) => SimpleIoc.Default.GetInstance<ILiveTileService>().PinTile(location, Settings.IsLiveTileEnabled));
            OnSetHomeLocationCommand = new RelayCommand(() =>
            {
                if (_selectedLocation == null)
                    return;
                var index = 0;
                var locationId = _selectedLocation.LocationId;
                for (var i = 0; i < _savedLocations.Count; i++)
                {
                    if (_savedLocations[i].LocationId != locationId) continue;
                    index = i;
                    break;
                }
                SetHomeLocation(index);
                // The backing field is written directly, so no SelectedLocation notification is
                // raised and the view keeps its current selection display.
                _selectedLocation = null;
            });
        }

        private void InitializeMessenger()
        {
            // Handlers are registered against this instance, so they live as long as the default
            // Messenger keeps the registration.
            Messenger.Default.Register<LocationsLoadedMessage>(this, OnLocationsLoadedMessageReceived);
            Messenger.Default.Register<LocateMeGpsMessage>(this, OnLocateMeGpsMessageReceived);
            Messenger.Default.Register<ActiveAlertChangedMessage>(this, OnActiveAlertChangedMessageReceived);
            Messenger.Default.Register<UnitsTypeChangedMessage>(this, OnUnitsTypeChangedMessage);
            Messenger.Default.Register<SettingsLoadedMessage>(this, OnSettingsLoadedMessageRecieved);
        }

        private void OnLocationsLoadedMessageReceived(LocationsLoadedMessage locationsLoadedMessage)
        {
            // The incoming collection replaces the field without raising SavedLocations, and every
            // later mutation in this class works on that same instance.
            _savedLocations = locationsLoadedMessage.Locations;
            // Without follow-me, the first saved place, which is home, becomes active unless a
            // saved place already is. With follow-me on, the GPS result chooses the place instead.
            if (Settings.IsFollowMeEnabled == false && SavedLocations.Count > 0 && !SavedLocations.Contains(ActiveLocation))
            {
                SetActiveLocation(0);
            }
            else if (_isDefaultLaunch && Settings.IsGpsEnabled == false && SavedLocations.Count > 0 && !SavedLocations.Contains(ActiveLocation))
            {
                SetActiveLocation(0);
            }
            // Weather is requested for each entry. The request runs as async void, so this handler
            // carries on before it finishes.
            GetWeatherForSavedLocations();
            foreach (LocationModel t in _savedLocations)
            {
                // IsPinnable is the inverse of the tile's pinned state, so already pinned places
                // do not offer a pin action.
                t.IsPinnable = !SimpleIoc.Default.GetInstance<ILiveTileService>().GetIsPinned(t);
            }
            IsDeletable = (SavedLocations.Count != 1);
        }

        private void OnLocateMeGpsMessageReceived(LocateMeGpsMessage locateMeGpsMessage)
        {
            GeolocateUser(locateMeGpsMessage.UserInitiated);
        }
        private void OnActiveAlertChangedMessageReceived(ActiveAlertChangedMessage activeAlertChangedMessage)
        {
        }

        protected override void OnSettingsLoadedMessageRecieved(SettingsLoadedMessage settingsLoadedMessage)
        {
            base.OnSettingsLoadedMessageRecieved(settingsLoadedMessage);
            // The location service is kept in the same language as the settings, which affects
            // place names it returns.
            LocationDataService.SetLanguageCode(settingsLoadedMessage.Settings.Language.IsoCode);
        }

        private void OnUnitsTypeChangedMessage(UnitsTypeChangedMessage unitsTypeChangedMessage)
        {
            var settingsType = unitsTypeChangedMessage.UnitType;
            // The units flag is set before the refetch so the new temperatures arrive in the
            // chosen units.
            WeatherDataService.SetUnitsFlag(settingsType == UnitsType.Metric);
            GetWeatherForSavedLocations();
        }

        public async Task SuggestionsRequested(string query)
        {
            if (!IsNetworkAvailable())
            {
                return;
            }
            IsLocating = true;
            // This exact query opens the debug overlay through a message and returns without
            // running a search.
            if (query.Equals("DevEngx7677"))
            {
                Messenger.Default.Send(new ShowDebugHudDisplayMessage { IsDebugHudVisible = true });
                return;
            }
            try
            {
                // Autocomplete is tried first. An empty result falls back to a full text search
                // for the same query.
                var citiesReturned = await LocationDataService.GetLocationsByAutoCompleteText(query);
                if (citiesReturned.Count < 1)
                {
                    citiesReturned = await LocationDataService.GetLocationsByText(query);
                }
                // A fresh collection is built and then assigned through LastCities so the view
                // rebinds to the whole new list.
                _lastCities = new ObservableCollection<LocationModel>();
                foreach (var city in citiesReturned)
                {
                    _lastCities.Add(city);
                }
                LastCities = _lastCities;
            }
            catch (Exception)
            {
            }
            // Any exception from either lookup is swallowed, so the locating flag is reset on both
            // success and failure.
            IsLocating = false;
        }

        public void SuggestedResultChosen(LocationModel chosenResultLocation)
        {
            AddCityToLocations(chosenResultLocation);
        }

        private async void AddCityToLocations(LocationModel city)
        {
            // This value is true only when no saved entry shares the city's LocationId. When it is
            // false, the saved copy is activated and the app navigates, and the method still goes
            // on below.
            var isDuplicate = _savedLocations.All((location) => location.LocationId != city.LocationId);
            if (!isDuplicate)
            {
                // Already Have this location saved, just select it
                SetActiveLocation(city.LocationId);
                SimpleIoc.Default.GetInstance<INavigationService>().Navigate("MainPage");
            }


            if (string.IsNullOrEmpty(city.Latitude) || string.IsNullOrEmpty(city.Longitude))
            {
                // Coordinates and the other fields are copied only when the key lookup returns
                // exactly one match. Zero or several matches leave the city as it is.
                ObservableCollection<LocationModel> locations = await LocationDataService.GetLocationsByLocationKey(city.LocationId);
                if (locations != null && locations.Count == 1)
                {
                    city.Latitude = locations[0].Latitude;
                    city.Longitude = locations[0].Longitude;
                    city.GmtOffSet = locations[0].GmtOffSet;
                    city.VideoCode = locations[0].VideoCode;
                    city.DmaId = locations[0].DmaId;
                    city.CountryCode = locations[0].CountryCode;
                    city.PostalCode = locations[0].PostalCode;
                    city.MapCode = locations[0].MapCode;
                    city.StationCode = locations[0].StationCode;
                    city.Nickname = locations[0].Nickname;
                    city.AdminCode = locations[0].AdminCode;
                    city.AdminDisplay = locations[0].AdminDisplay;
                }

            }
            if (!SavedLocations.Contains(city, _locationModelComparer))
            {
                // New search results go to the front of the list rather than the end.
                _savedLocations.Insert(0, city);

                if (_savedLocations.Count == 1)
                {
                    // The first place ever saved becomes home and turns on the lock screen
                    // feature.
                    _savedLocations[0].LocationType |= LocationType.Home;
                    Messenger.Default.Send(new LockScreenChangedMessage { IsLockScreenEnabled = true });
                }

                Messenger.Default.Send(new LocationsLoadedMessage { Locations = _savedLocations });
                // Index 0 is the city just inserted, so it becomes the active place.
                SetActiveLocation(0);
                LastCities.Clear();
                NavigationService.Navigate("MainPage");
            }
        }

        protected async void SetActiveLocation(int index)
        {
            // An index past the end is ignored and the active place is left unchanged.
            if (index >= _savedLocations.Count)
            {
                return;
            }
            // The active place is set before the network check, so going offline still switches it
            // and only skips the alert lookup.
            ActiveLocation = _savedLocations[index];

            try
            {
                if (!IsNetworkAvailable())
                {
                    return;
                }
                var activeAlerts = await AlertService.GetLocationAlerts(ActiveLocation.LocationId);
                // An alert message is sent in both cases, so listeners also hear when the new
                // place has no alerts and can clear an earlier banner.
                Messenger.Default.Send(activeAlerts.Count > 0
                    ? new ActiveAlertChangedMessage {IsAlertActive = true, Alert = activeAlerts}
                    : new ActiveAlertChangedMessage {IsAlertActive = false, Alert = activeAlerts});
            }
            catch (Exception ex)
            {
                LoggingService.LogMessage("Error getting active alerts for active location: " + ex.Message,
                    LoggingLevel.Error);
            }
        }

        public void SetActiveLocation(string locationId)
        {
            // The search starts at -1 so an id that is not saved can be told apart from index 0.
            // An unknown id then does nothing.
            var index = -1;
            for (var i = 0; i < SavedLocations.Count; i++)
            {
                if (SavedLocations[i].LocationId != locationId) continue;
                index = i;
                break;
            }
            if (index < 0)
            {
                return;
            }
            SetActiveLocation(index);
        }

        private void SetHomeLocation(int locationIndex)
        {
            // Every entry flagged as home loses the flag. Removing it and inserting it at the same
            // position raises collection events, so bound rows redraw.
            for (var i = 0; i < _savedLocations.Count; i++)
            {
                if (!_savedLocations[i].LocationType.HasFlag(LocationType.Home)) continue;
                var staleHome = _savedLocations[i];
                _savedLocations.RemoveAt(i);
                staleHome.LocationType &= ~LocationType.Home;
                _savedLocations.Insert(i, staleHome);
            }
            // locationIndex is still valid here because the loop above kept every entry in place.
            // Example: [A(home), B, C] with index 2 becomes [C(home), A, B].
            var newHome = _savedLocations[locationIndex];
            _savedLocations.RemoveAt(locationIndex);
            newHome.LocationType |= LocationType.Home;
            _savedLocations.Insert(0, newHome);
            // The new home becomes active through the property, which also sends
            // ActiveLocationMessage.
            ActiveLocation = _savedLocations[0];
            SimpleIoc.Default.GetInstance<ILiveTileService>().Update(Settings.IsLiveTileEnabled);
            Messenger.Default.Send(new LockScreenChangedMessage { IsLockScreenEnabled = true });
            Messenger.Default.Send(new LocationsLoadedMessage() { Locations = _savedLocations });
        }

        private async void GeolocateUser(bool isUserInitiated)
        {
            try
            {
                if (!IsNetworkAvailable())
                {
                    return;
                }
                // With the app's GPS setting off, the user is asked first. A refusal ends the call
                // before locating starts.
                if (!Settings.IsGpsEnabled)
                {
                    var gpsChoice = SimpleIoc.Default.GetInstance<IDialogService>().ShowPromptForLocationServiceAuthorization();
                    if (!gpsChoice)
                    {
                        return;
                    }
                }
                IsLocating = true;
                _cancellationTokenSource = new CancellationTokenSource();
                var token = _cancellationTokenSource.Token;
                // One Geolocator is created lazily and reused, so its event handlers are attached
                // only once.
                if (_geolocator == null)
                {
                    _geolocator = new Geolocator { MovementThreshold = GpsMovementThreshold };
                    _geolocator.StatusChanged += geolocator_StatusChanged;
                    _geolocator.PositionChanged += geolocator_PositionChanged;
                }

                // The await ends in the catch below when the fix fails or access is refused. On
                // success IsLocating stays true until AddGpsLocation's finally resets it.
                Geoposition geoposition = await _geolocator.GetGeopositionAsync().AsTask(token);

                LoggingService.LogMessage("User has granted access to GPS.", LoggingLevel.Information);

                // A completed fix means location access works, so the setting is turned on and
                // broadcast.
                _settings.IsGpsEnabled = true;
                Messenger.Default.Send(new GpsEnabledChangedMessage { IsGpsEnabled = _settings.IsGpsEnabled });
                var latitude = geoposition.Coordinate.Latitude;
                var longitude = geoposition.Coordinate.Longitude;
                // Coordinates are copied into locals before the hop to the UI dispatcher, where
                // AddGpsLocation changes the bound collection.
                Deployment.Current.Dispatcher.BeginInvoke(async () => await AddGpsLocation(latitude, longitude, isUserInitiated));
            }
            catch (Exception)
            {
                IsLocating = false;
                // Without a fix follow-me has no place to choose, so the home place is shown.
                if (ActiveLocation == null) SetActiveLocation(0);
            }
        }

        private bool _isDefaultLaunch;
        /// <summary>
        /// Set by SetLaunchFromSecodaryTile. While it is true, AddGpsLocation ignores every fix so
        /// a place opened from a tile stays active.
        /// </summary>
        private bool _isSecondaryLaunch;

        private async void GetWeatherForSavedLocations()
        {
            try
            {
                // IsLoading is raised before the offline check, and the finally block clears it
                // again.
                IsLoading = true;
                if (!IsNetworkAvailable())
                {
                    return;
                }
                // Entries are fetched one at a time in list order, each awaited before the next.
                for (var position = 0; position < _savedLocations.Count; ++position)
                {
                    var location = _savedLocations[position];

                    // GetWeatherForLocation returns null when offline. The network is checked once
                    // before this loop, but a drop mid-loop makes the next line throw, before the
                    // entry is touched, and the catch below handles it.
                    var updatedLocation = await GetWeatherForLocation(location);
                    // GetWeatherForLocation fills in and returns the same instance it receives, so
                    // this entry keeps its flags.
                    updatedLocation.LocationType = location.LocationType;
                    // Another broadcast may have moved or removed the entry during the await, so it
                    // is replaced where it is now; a removed entry ends this pass.
                    position = _savedLocations.IndexOf(location);
                    if (position < 0) break;
                    // The remove and insert at the same position raise collection events, so the
                    // row shows the new weather.
                    _savedLocations.RemoveAt(position);
                    _savedLocations.Insert(position, updatedLocation);
                }
                // Sent only after the whole pass. An early break or an exception skips it.
                Messenger.Default.Send(new LocationsLoadedWithWeatherDataMessage { Locations = SavedLocations });
            }
            catch (Exception ex)
            {
                LoggingService.LogMessage("Error getting current conditions for saved locations. : " + ex.Message,
                                          LoggingLevel.Information);
            }
            finally
            {
                // Reset on every path: success, the early offline return and the catch.
                IsLoading = false;
            }
        }

        private async Task<LocationModel> GetWeatherForLocation(LocationModel location)
        {
            if (!IsNetworkAvailable())
            {
                // Returns null when offline. Callers either fall back to the original place or end
                // up in their catch.
                return null;
            }
            // Language and units are read from Settings on every call, so each place uses the
            // current choices.
            WeatherDataService.SetLanguageCode(Settings.Language.IsoCode);
            WeatherDataService.SetUnitsFlag(Settings.UnitType == UnitsType.Metric);
            CurrentConditionsModel currentConditions = await WeatherDataService.GetCurrentConditionsAsync(location.LocationId, true, false, WeatherUnitTypes.Both);
            // Temperatures are stored as display strings with a degree sign appended, for example
            // 21 becomes "21°".
            location.CurrentConditionTemp = currentConditions.Temperature + "°";
            location.CurrentConditionRealFeelTemp = currentConditions.RealFeelTemperature + "°";
            location.TempUnit = currentConditions.TemperatureUnit;
            location.CurrentConditionWeatherCode = currentConditions.WeatherCode;
            var alerts = await AlertService.GetLocationAlerts(location.LocationId);
            // HasAlerts is only ever set to true here. A place with no current alerts keeps
            // whatever value it already had.
            if (alerts.Count > 0)
            {
                location.HasAlerts = true;
            }

            return location;
        }


        private void StartPeriodicAgent(string locationId)
        {
            // Example: a location id of "123" gives the task name "SecondaryTilePeriodicAgent123".
            var name = PeriodicTaskName + locationId;

            // Obtain a reference to the period task, if one exists
            _periodicTask = ScheduledActionService.Find(name) as PeriodicTask;

            // If the task already exists and background agents are enabled for the
            // application, you must remove the task and then add it again to update 
            // the schedule
            if (_periodicTask != null)
            {
                try
                {
                    // A failed removal is logged only, and the method still goes on to add the new
                    // task.
                    ScheduledActionService.Remove(name);
                }
                catch (Exception e)
                {
                    LoggingService.LogMessage("Error removing periodic task: " + e.Message, LoggingLevel.Error);
                }
            }

            _periodicTask = new PeriodicTask(name) { Description = "This is LiveTile application update agent." };

            // Place the call to Add in a try block in case the user has disabled agents.
            try
            {
                ScheduledActionService.Add(_periodicTask);
            }
            catch (InvalidOperationException exception)
            {
                // The scheduler reports these conditions only through message text, so the catch
                // matches on substrings. Other messages of this type also end the method without
                // rethrowing.
                if (exception.Message.Contains("BNS Error: The action is disabled"))
                {
                    // User has disabled background agents for the application or the phone
                    return;
                }

                // No user action required. The system prompts the user when the hard limit of periodic tasks has been reached.
                if (exception.Message.Contains("BNS Error: The maximum number of ScheduledActions of this type have already been added."))
                {
                    return;
                }
            }
            catch (SchedulerServiceException)
            {
            }
        }

        public LocationModel GetActiveLocation()
        {
            return ActiveLocation;
        }

        public bool GetIsLocating()
        {
            return _isLocating;
        }

        public void SetDefaultLaunch(bool isDefaultLaunch)
        {
            _isDefaultLaunch = isDefaultLaunch;
        }

        public void SetLaunchFromSecodaryTile(bool isSecondaryLaunch)
        {
            _isSecondaryLaunch = true;
        }
        
        private void geolocator_StatusChanged(Geolocator sender, StatusChangedEventArgs args)
        {
            // Only Disabled and Ready change IsDeviceGpsEnabled. Other statuses, such as
            // initializing, leave it as it was.
            switch (args.Status)
            {
                case PositionStatus.Disabled:
                    IsDeviceGpsEnabled = false;
                    break;
                case PositionStatus.Ready:
                    IsDeviceGpsEnabled = true;
                    break;
            }
        }

        private void geolocator_PositionChanged(Geolocator sender, PositionChangedEventArgs args)
        {
            // A non-empty value under "Key" in the phone application state makes this fix be
            // ignored.
            if (PhoneApplicationService.Current != null && PhoneApplicationService.Current.State.ContainsKey("Key"))
            {
                object keyString = PhoneApplicationService.Current.State["Key"];

                // Pull out the value
                string valueString = keyString.ToString();
                if (!string.IsNullOrEmpty(valueString))
                {
                    return;
                }
            }
            var latitude = args.Position.Coordinate.Latitude;
            var longitude = args.Position.Coordinate.Longitude;
            // The event is raised off the UI thread, so the update is queued to the dispatcher.
            // Movement-driven fixes never count as user-initiated.
            Deployment.Current.Dispatcher.BeginInvoke(async () => await AddGpsLocation(latitude, longitude, false));
        }


        private async Task<bool> AddGpsLocation(double latitude, double longitude, bool isUserInitiated)
        {
            // Returns false without touching state while a secondary tile launch is active. Every
            // other path returns true.
            if (_isSecondaryLaunch)
            {
                return false;
            }
            try
            {
                var isNewLocation = true;
                var location = -1;
                for (var i = 0; i < _savedLocations.Count; i++)
                {
                    var newLatitude = Convert.ToDouble(latitude, CultureInfo.InvariantCulture);
                    var newLongitude = Convert.ToDouble(longitude, CultureInfo.InvariantCulture);
                    var savedLatitude = Convert.ToDouble(_savedLocations[i].LatitudeRaw, CultureInfo.InvariantCulture);
                    var savedLongitude = Convert.ToDouble(_savedLocations[i].LongitudeRaw, CultureInfo.InvariantCulture);
                    // Two points match when both latitude and longitude differ by less than 0.001
                    // degrees. Example: 47.6205 against 47.6212 differs by 0.0007 and matches. The
                    // loop does not break, so the last match in the list wins.
                    if ((Math.Abs(newLatitude - savedLatitude) < 0.001) && (Math.Abs(newLongitude - savedLongitude) < 0.001))
                    {
                        isNewLocation = false;
                        location = i;
                    }
                }

                ObservableCollection<LocationModel> latLongLocations;
                if (isNewLocation)
                {
                    var newLatitude = Convert.ToDouble(latitude);
                    var newLongitude = Convert.ToDouble(longitude);

                    // Only a fix with no nearby saved place costs a lookup by latitude and
                    // longitude. A match reuses the saved entry as a one-item list.
                    latLongLocations = await LocationDataService.GetLocationsByLatLon(newLatitude, newLongitude);
                }
                else
                {
                    latLongLocations = new ObservableCollection<LocationModel> { _savedLocations[location] };
                }

                if (latLongLocations.Count > 0)
                {
                    // The raw fix is stored on the first result so later fixes can be compared
                    // with it by the tolerance check above.
                    latLongLocations[0].LatitudeRaw = latitude.ToString();
                    latLongLocations[0].LongitudeRaw = longitude.ToString();
                }
                // Only a single-result lookup is acted on. Zero or several results change nothing
                // but are still logged below.
                switch (latLongLocations.Count)
                {
                    case 1:
                        // With no saved places, the fix becomes the first entry and the home
                        // place.
                        if (_savedLocations.Count == 0)
                        {
                            _savedLocations.Insert(0, latLongLocations[0]);
                            SetHomeLocation(0);
                            SetActiveLocation(0);
                            Messenger.Default.Send(new LocationsLoadedMessage { Locations = _savedLocations });
                            NavigationService.Navigate("MainPage");
                        }
                        else if (isUserInitiated && !_savedLocations.Contains(latLongLocations[0], _locationModelComparer))
                        {
                            latLongLocations[0].LocationType |= LocationType.Gps;
                            _savedLocations.Add(latLongLocations[0]);
                            SetActiveLocation(latLongLocations[0].LocationId);
                            Messenger.Default.Send(new LocationsLoadedMessage { Locations = _savedLocations });
                            NavigationService.Navigate("MainPage");
                        }
                        else if (isUserInitiated)
                        {
                            SetActiveLocation(latLongLocations[0].LocationId);
                            NavigationService.Navigate("MainPage");
                        }
                        else if (_isDefaultLaunch && Settings.IsFollowMeEnabled && !_savedLocations.Contains(latLongLocations[0], _locationModelComparer))
                        {
                            ActiveLocation = latLongLocations[0];
                            ActiveLocation.LocationType |= LocationType.Gps;
                            NavigationService.Navigate("MainPage");
                        }
                        else
                        {
                            // If no id matches, foundIndex stays -1 and the fix changes nothing:
                            // without follow-me the place shown does not follow an unsaved one.
                            int foundIndex = -1;
                            for (var i = 0; i < _savedLocations.Count; i++)
                            {
                                if (_savedLocations[i].LocationId == latLongLocations[0].LocationId)
                                {
                                    foundIndex = i;
                                }
                            }
                            if (foundIndex < 0) break;
                            ActiveLocation = _savedLocations[foundIndex];
                            ActiveLocation.LocationType |= LocationType.Gps;
                            NavigationService.Navigate("MainPage");
                        }
                        break;
                }

                LoggingService.LogMessage("User located at latitude: " + latitude + " longitude: " + longitude, LoggingLevel.Debug);

            }
            catch (UnauthorizedAccessException)
            {
                LoggingService.LogMessage(
                    "User has denied access to GPS. Prompt user via search charm",
                    LoggingLevel.Information);
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception ex)
            {
                // The code treats this HResult as a GPS timeout and reports it separately from
                // other failures.
                if (ex.HResult == unchecked((int)0x80070102))
                {
                    LoggingService.LogMessage("GPS Timeout", LoggingLevel.Debug);
                    Messenger.Default.Send(new ErrorMessageTypeMessage { ErrorCode = ErrorCodeType.GpsTimeout });
                }
                else
                {
                    LoggingService.LogMessage("GPS Failed to locate user.", LoggingLevel.Warning);
                    Messenger.Default.Send(new ErrorMessageTypeMessage { ErrorCode = ErrorCodeType.GpsError});
                }
            }
            finally
            {
                // The finally block clears the cancellation source and the locating flag on every
                // path, including the UnauthorizedAccessException and TaskCanceledException
                // catches.
                _cancellationTokenSource = null;
                IsLocating = false;
            }
            return true;
        }

        public async Task<bool> AddLocation(double latitude, double longitude, string address)
        {
            var locations = await LocationDataService.GetLocationsByLatLon(latitude, longitude);
            // With no place at these coordinates the method returns false and saves nothing.
            if (locations.Count == 0)
            {
                return false;
            }
            var location = locations[0];
            location.Address = address;
            var isDuplicate = false;
            // Every saved entry with the same LocationId gets the new address and coordinates. The
            // loop has no break, so duplicates are all updated.
            foreach (LocationModel savedLocation in _savedLocations)
            {
                if (savedLocation.LocationId != location.LocationId) continue;
                savedLocation.Address = location.Address;
                savedLocation.Latitude = latitude.ToString();
                savedLocation.Longitude = longitude.ToString();
                isDuplicate = true;
            }
            // This broadcast is sent for both new and existing places, before the duplicate check
            // decides what happens next.
            Messenger.Default.Send(new LocationsLoadedMessage { Locations = _savedLocations });
            if (isDuplicate)
            {
                SetActiveLocation(location.LocationId);
                return true;
            }
            // The weather lookup returns null when offline; the place is then saved without its
            // weather.
            var locationWithWeather = await GetWeatherForLocation(location);
            location = locationWithWeather ?? location;
            // A new place is appended at the end, unlike search results, which go to the front.
            _savedLocations.Add(location);
            Messenger.Default.Send(new LocationsLoadedMessage { Locations = _savedLocations });
            // The new place is activated by id, which finds it by searching the list after it has
            // been appended.
            SetActiveLocation(location.LocationId);
            return true;
        }
    }
}
