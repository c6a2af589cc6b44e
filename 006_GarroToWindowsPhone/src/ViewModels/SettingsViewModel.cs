/*
 * Keeps the app's settings and saved locations in IsolatedStorageSettings as flat key/value pairs
 * and keeps them in step with the rest of the app through the MVVM Light messenger. The
 * constructor loads settings first, because that step assigns the storage handle, and then loads
 * locations. It may then ask for a GPS fix or rewrite the locations, and only after that does it
 * wire up commands and message handlers. UI commands and incoming messages follow one pattern:
 * update a settings field, sometimes broadcast a message, then persist the key at once through
 * AddOrUpdateValue. A design-time variant supplies default settings without touching storage.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Phone.Resources;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;

namespace GarroTo.Windows.Phone.ViewModels
{
	public class SettingsViewModel : CaltetoViewModelBase, ISettingsViewModel
	{
		/// <summary>
		/// Set by LoadSettings when the stored language id or ISO code differs from the language a
		/// new SettingsModel carries; the constructor then rewrites every stored location.
		/// </summary>
		private bool _locationsAreDirty;
		/// <summary>
		/// Null until LoadSettings or SaveSettings assigns it. AddOrUpdateValue and
		/// GetValueOrDefault dereference it, so one of those must run before any other storage
		/// access.
		/// </summary>
		private IsolatedStorageSettings _isoStorageSettings;
		/// <summary>
		/// Backing list for Locations. OnLocationsLoadedMessageReceived assigns this field
		/// directly, so that replacement raises no property change.
		/// </summary>
		private ObservableCollection<LocationModel> _locations;

		#region Properties

		public ObservableCollection<LocationModel> Locations
		{
			get { return _locations; }
			// Raises the change even when the same collection is assigned again, unlike
			// VersionLabel below.
			set { _locations = value; RaisePropertyChanged("Locations"); }
		}

		private string _versionLabel;
		public string VersionLabel
		{
			get { return _versionLabel; }
			set { if (_versionLabel == value) return; _versionLabel = value; RaisePropertyChanged("VersionLabel"); }
		}

		/// <summary>
		/// These commands stay null until InitializeCommands runs at the end of the constructor.
		/// </summary>
		public RelayCommand<bool> EulaAgreeButtonClicked { get; set; }
		public RelayCommand<bool> OnUnitsToggledCommand { get; set; }
		public RelayCommand<bool> OnFollowMeToggledCommand { get; set; }
		public RelayCommand<bool> OnGpsToggledCommand { get; set; }
		public RelayCommand<bool> OnLiveTileToggledCommand { get; set; }

		#endregion

		#region Constructors

		public SettingsViewModel()
		{
			// LoadSettings must come first because it assigns _isoStorageSettings, which
			// LoadLocations reads through GetValueOrDefault.
			Settings = LoadSettings();
			Locations = LoadLocations();

			// Follow-me only acts while GPS is also on. UserInitiated is false so receivers can
			// tell this automatic request from a user tap.
			if (Settings.IsGpsEnabled && Settings.IsFollowMeEnabled)
				Messenger.Default.Send(new LocateMeGpsMessage { LocateMe = true, UserInitiated = false });

			// A language change marks every location for a full rewrite under its current index
			// keys.
			if (_locationsAreDirty)
				SaveLocations();

			// Set the version label.
			VersionLabel = AppResources.Version + ' ' + AppResources.VersionMajor + '.' + AppResources.VersionMinor + '.' + AppResources.VersionRevision;

			// Handlers are registered last. The SettingsLoadedMessage and LocationsLoadedMessage
			// sent during loading therefore do not come back to this instance.
			InitializeCommands();
			InitializeMessenger();
		}

		#endregion

		#region Initialization

		/// <summary>
		/// Sealed, so subclasses cannot replace this pass-through to the base initialization.
		/// </summary>
		public sealed override void Initialize()
		{
			base.Initialize();
		}

		public SettingsModel GetSettings()
		{
			return Settings;
		}

		#endregion

		#region Commands

		private void InitializeCommands()
		{
			// The bool argument is ignored and agreement is always recorded as true. With zero
			// saved locations the user goes to "AddLocation"; with one or more, to "MainPage".
			EulaAgreeButtonClicked = new RelayCommand<bool>(isEulaAgreed =>
			{
				Settings.IsEulaAgreed = true;
				AddOrUpdateValue("IsEulaAgreed", Settings.IsEulaAgreed);

				NavigationService.Navigate(Locations.Count == 0 ? "AddLocation" : "MainPage");
			});

			OnUnitsToggledCommand = new RelayCommand<bool>(isMetric =>
			{
				// true maps to Metric and false to Imperial. Listeners are notified before the
				// value is persisted.
				Settings.UnitType = isMetric ? UnitsType.Metric : UnitsType.Imperial;
				Messenger.Default.Send(new UnitsTypeChangedMessage { UnitType = _settings.UnitType });
				AddOrUpdateValue("UnitType", _settings.UnitType);
			});

			// Only persisted; no message is sent for follow-me changes.
			OnFollowMeToggledCommand = new RelayCommand<bool>(isFollowMe =>
			{
				Settings.IsFollowMeEnabled = isFollowMe;
				AddOrUpdateValue("IsFollowMeEnabled", _settings.IsFollowMeEnabled);
			});

			// This instance is also registered for GpsEnabledChangedMessage, so
			// OnGpsEnabledChangedMessageReceived runs for this send as well and stores the same
			// value again.
			OnGpsToggledCommand = new RelayCommand<bool>(isGpsEnabled =>
			{
				Settings.IsGpsEnabled = isGpsEnabled;
				Messenger.Default.Send(new GpsEnabledChangedMessage { IsGpsEnabled = _settings.IsGpsEnabled });
				AddOrUpdateValue("IsGpsEnabled", _settings.IsGpsEnabled);
			});

			OnLiveTileToggledCommand = new RelayCommand<bool>(isLiveTileEnabled =>
			{
				// The periodic agent is started only when the tile is enabled. Turning it off
				// sends the message but calls nothing on ILiveTileService here.
				Settings.IsLiveTileEnabled = isLiveTileEnabled;
				Messenger.Default.Send(new LiveTileChangedMessage { IsLiveTileEnabled = _settings.IsLiveTileEnabled });
				AddOrUpdateValue("IsLiveTileEnabled", _settings.IsLiveTileEnabled);

				// Start the Periodic Agent.
				if (Settings.IsLiveTileEnabled)
					SimpleIoc.Default.GetInstance<ILiveTileService>().StartPeriodicAgent();
			});
		}

		#endregion

		#region Messaging

		private void InitializeMessenger()
		{
			// Each registration uses this instance as recipient. The handlers below therefore
			// receive every message of these types, including ones this class sends itself.
			Messenger.Default.Register<LocationsLoadedMessage>(this, OnLocationsLoadedMessageReceived);
			Messenger.Default.Register<ActiveLoationAddressChangedMessage>(this, OnActiveLocationAddressChangedMessage);
			Messenger.Default.Register<GpsEnabledChangedMessage>(this, OnGpsEnabledChangedMessageReceived);
			Messenger.Default.Register<LockScreenPromptMessage>(this, OnLockScreenPromptMessage);
			Messenger.Default.Register<LockScreenChangedMessage>(this, OnLockScreenChangedMessageReceived);
			Messenger.Default.Register<RatingsPromptDateChangedMessage>(this, OnRatingsPromptDateChangedMessageReceived);
			Messenger.Default.Register<PushNotificationPromptChangedMessage>(this, OnPushNotificationPromptChangedMessageReceived);
			Messenger.Default.Register<IsToastEnabledMessage>(this, OnIsToastEnabledMessageReceived);
		}

		/// <summary>
		/// Adopts the sender's collection as the current list and writes all of it to storage under
		/// index keys.
		/// </summary>
		private void OnLocationsLoadedMessageReceived(LocationsLoadedMessage locationsLoadedMessage)
		{
			_locations = locationsLoadedMessage.Locations;
			SaveLocations();
		}

		/// <summary>
		/// The message payload is unused; the whole current list is written again.
		/// </summary>
		private void OnActiveLocationAddressChangedMessage(ActiveLoationAddressChangedMessage activeLocationAddressChangedMessage)
		{
			// The sender has written the address to the active location, which is the saved entry
			// itself when the active place is saved.
			SaveLocations();
		}

		private void OnGpsEnabledChangedMessageReceived(GpsEnabledChangedMessage gpsEnabledChangedMessage)
		{
			_settings.IsGpsEnabled = gpsEnabledChangedMessage.IsGpsEnabled;
			AddOrUpdateValue("IsGpsEnabled", _settings.IsGpsEnabled);
		}

		/// <summary>
		/// Inverts the flag: once a prompt has been shown, it is no longer the first prompt.
		/// </summary>
		private void OnLockScreenPromptMessage(LockScreenPromptMessage lockScreenPromptMessage)
		{
			_settings.IsFirstLockScreenPrompt = !lockScreenPromptMessage.PromptShown;
			AddOrUpdateValue("IsFirstLockScreenPrompt", _settings.IsFirstLockScreenPrompt);
		}

		/// <summary>
		/// The message payload is unused. The real access state is queried from ILockScreenService,
		/// and the result is stored only after the await completes.
		/// </summary>
		private async void OnLockScreenChangedMessageReceived(LockScreenChangedMessage lockScreenChangedMessage)
		{
			Settings.IsLockScreenEnabled = await SimpleIoc.Default.GetInstance<ILockScreenService>().HasLockScreenAccess();
			AddOrUpdateValue("IsLockScreenEnabled", _settings.IsLockScreenEnabled);
		}

		/// <summary>
		/// Stores the reported prompt time so a later launch can read it back under the same key.
		/// </summary>
		private void OnRatingsPromptDateChangedMessageReceived(RatingsPromptDateChangedMessage ratingsPromptDateChangedMessage)
		{
			_settings.LastRatingsPromptDate = ratingsPromptDateChangedMessage.RatingsPromptDateTime;
			AddOrUpdateValue("LastRatingsPromptDate", _settings.LastRatingsPromptDate);
		}

		private void OnPushNotificationPromptChangedMessageReceived(PushNotificationPromptChangedMessage pushNotificationPromptChangedMessage)
		{
			_settings.HasUserBeenPromptedForPush = pushNotificationPromptChangedMessage.HasUserBeenPromptedForPush;
			AddOrUpdateValue("HasUserBeenPromptedForPush", _settings.HasUserBeenPromptedForPush);
		}

		/// <summary>
		/// When enabled, the push channel is registered with the first location only. After loading
		/// from storage that is the home location if one exists. With an empty or null list nothing
		/// is registered. When disabled, the channel is unregistered.
		/// </summary>
		private void OnIsToastEnabledMessageReceived(IsToastEnabledMessage isToastEnabledMessage)
		{
			_settings.IsToastEnabled = isToastEnabledMessage.IsToastEnabled;
			AddOrUpdateValue("IsToastEnabled", _settings.IsToastEnabled);
			
			var pushNotificationService = SimpleIoc.Default.GetInstance<IPushNotificationService>();
			if (_settings.IsToastEnabled)
			{
				if (_locations != null && _locations.Count > 0)
					pushNotificationService.RegisterChannelUriWithService(_locations[0]);
			}
			else
				pushNotificationService.UnregisterChannelUriWithService();
		}

		#endregion

		#region Data Retrieval

		/// <summary>
		/// Each stored key falls back to the value a new SettingsModel already holds. The
		/// exceptions are FirstLaunch, which defaults to the current time, PreferredForecastType
		/// (NotSet) and PreferredLifestyleIndex (1). An exception partway through is logged, fields
		/// not yet read keep their defaults, and the loaded message is still sent.
		/// </summary>
		public SettingsModel LoadSettings()
		{
			LoggingService.LogMessage("Loading settings.");

			var settings = new SettingsModel();
			// Used only when storage has no PartnerCode key.
			settings.PartnerCode = "YOUR_PARTNER_CODE";

			try
			{
				if (_isoStorageSettings == null)
					_isoStorageSettings = IsolatedStorageSettings.ApplicationSettings;

				// With no stored value, the current time becomes the first-launch moment. The save
				// at the end of this method persists it while IsFirstLaunch is true.
				settings.FirstLaunch = GetValueOrDefault("FirstLaunch", System.DateTime.Now);
				settings.IsFirstLaunch = GetValueOrDefault("IsFirstLaunch", settings.IsFirstLaunch);
				settings.LastRatingsPromptDate = GetValueOrDefault("LastRatingsPromptDate", settings.LastRatingsPromptDate);

				settings.UserId = GetValueOrDefault("UserId", settings.UserId);
				// This object is only compared against the defaults; settings.Language itself is
				// not replaced by it.
				var language = new LanguageModel
				{
					Id = GetValueOrDefault("LanguageId", settings.Language.Id),
					IsoCode = GetValueOrDefault("LanguageIsoCode", settings.Language.IsoCode)
				};
				// Flag locations as needing to be refreshed if the language changes.
				if (language.Id != settings.Language.Id || language.IsoCode != settings.Language.IsoCode)
					_locationsAreDirty = true;

				settings.PartnerCode = GetValueOrDefault("PartnerCode", settings.PartnerCode);
				settings.IsEulaAgreed = GetValueOrDefault("IsEulaAgreed", settings.IsEulaAgreed);
				settings.UnitType = GetValueOrDefault("UnitType", settings.UnitType);

				settings.PreferredForecastType = GetValueOrDefault("PreferredForecastType", ForecastType.NotSet);
				settings.PreferredLifestyleIndex = GetValueOrDefault("PreferredLifestyleIndex", 1);

				settings.IsToastEnabled = GetValueOrDefault("IsToastEnabled", settings.IsToastEnabled);
				settings.IsGpsEnabled = GetValueOrDefault("IsGpsEnabled", settings.IsGpsEnabled);
				settings.IsFollowMeEnabled = GetValueOrDefault("IsFollowMeEnabled", settings.IsFollowMeEnabled);
				settings.IsLiveTileEnabled = GetValueOrDefault("IsLiveTileEnabled", settings.IsLiveTileEnabled);
				settings.IsLockScreenEnabled = GetValueOrDefault("IsLockScreenEnabled", settings.IsLockScreenEnabled);
				settings.IsFirstLockScreenPrompt = GetValueOrDefault("IsFirstLockScreenPrompt", settings.IsFirstLockScreenPrompt);
				settings.HasUserBeenPromptedForPush = GetValueOrDefault("HasUserBeenPromptedForPush", settings.HasUserBeenPromptedForPush);

				// Persists the freshly loaded settings, including the current language, so the
				// next load no longer sees a language difference.
				if (_locationsAreDirty)
					SaveSettings(settings);
			}
			catch (Exception ex)
			{
				LoggingService.LogMessage("Error loading settings: " + ex.Message, LoggingLevel.Error);
			}

			// Runs even after a caught exception. SaveSettings stores IsFirstLaunch as false, so
			// on later launches this branch is skipped.
			if (settings.IsFirstLaunch)
				SaveSettings(settings);

			// Send this message after it has been fully loaded.
			Messenger.Default.Send(new SettingsLoadedMessage { Settings = settings });

			LoggingService.LogMessage("Settings loaded.");
			return settings;
		}

		/// <summary>
		/// Reassigns the storage handle on every call. Each AddOrUpdateValue saves on its own, so
		/// one call can write storage many times. Errors are logged, and the "saved" message is
		/// logged either way.
		/// </summary>
		public void SaveSettings(SettingsModel settings)
		{
			LoggingService.LogMessage("Saving settings.");

			try
			{
				_isoStorageSettings = IsolatedStorageSettings.ApplicationSettings;

				AddOrUpdateValue("FirstLaunch", settings.FirstLaunch);
				// Always writes false rather than the model's value, which marks the first launch
				// as done.
				AddOrUpdateValue("IsFirstLaunch", false);
				AddOrUpdateValue("LastRatingsPromptDate", settings.LastRatingsPromptDate);

				AddOrUpdateValue("UserId", settings.UserId);
				AddOrUpdateValue("LanguageId", settings.Language.Id);
				AddOrUpdateValue("LanguageIsoCode", settings.Language.IsoCode);
				AddOrUpdateValue("PartnerCode", settings.PartnerCode);
				AddOrUpdateValue("IsEulaAgreed", settings.IsEulaAgreed);
				AddOrUpdateValue("UnitType", settings.UnitType);

				AddOrUpdateValue("PreferredForecastType", settings.PreferredForecastType);
				AddOrUpdateValue("PreferredLifestyleIndex", settings.PreferredLifestyleIndex);

				AddOrUpdateValue("IsToastEnabled", settings.IsToastEnabled);
				AddOrUpdateValue("IsGpsEnabled", settings.IsGpsEnabled);
				AddOrUpdateValue("IsFollowMeEnabled", settings.IsFollowMeEnabled);
				AddOrUpdateValue("IsLiveTileEnabled", settings.IsLiveTileEnabled);
				AddOrUpdateValue("IsLockScreenEnabled", settings.IsLockScreenEnabled);
				AddOrUpdateValue("IsFirstLockScreenPrompt", settings.IsFirstLockScreenPrompt);
			}
			catch (Exception ex)
			{
				LoggingService.LogMessage("Error saving settings: " + ex.Message, LoggingLevel.Error);
			}

			LoggingService.LogMessage("Settings saved.");
		}

		#endregion

		#region Locations

		/// <summary>
		/// Reads the count from "NumberOfLocations", then each entry under keys such as
		/// "location1.Latitude". A missing count gives an empty list. A missing field falls back to
		/// an empty string, 0.0, false or Favorite.
		/// </summary>
		private ObservableCollection<LocationModel> LoadLocations()
		{
			LoggingService.LogMessage("Loading locations.");

			var locations = new ObservableCollection<LocationModel>();

			var numberOfLocations = GetValueOrDefault("NumberOfLocations", 0);
			for (var locationNumber = 0; locationNumber < numberOfLocations; locationNumber++)
			{
				var key = ("location" + locationNumber);
				var location = new LocationModel
				{
					LocationType = GetValueOrDefault(key + ".LocationType", LocationType.Favorite),
					DisplayName = GetValueOrDefault(key + ".DisplayName", ""),
					Nickname = GetValueOrDefault(key + ".Nickname", ""),
					FullName = GetValueOrDefault(key + ".FullName", ""),
					Address = GetValueOrDefault(key + ".Address", ""),
					AdminCode = GetValueOrDefault(key + ".AdminCode", ""),
					AdminDisplay = GetValueOrDefault(key + ".AdminDisplay", ""),
					CountryCode = GetValueOrDefault(key + ".CountryCode", ""),
					PostalCode = GetValueOrDefault(key + ".PostalCode", ""),
					LocationId = GetValueOrDefault(key + ".LocationId", ""),
					Latitude = GetValueOrDefault(key + ".Latitude", ""),
					LatitudeRaw = GetValueOrDefault(key + ".LatitudeRaw", ""),
					Longitude = GetValueOrDefault(key + ".Longitude", ""),
					LongitudeRaw = GetValueOrDefault(key + ".LongitudeRaw", ""),
					GmtOffSet = GetValueOrDefault(key + ".GmtOffSet", 0.0),
					DmaId = GetValueOrDefault(key + ".DmaId", ""),
					VideoCode = GetValueOrDefault(key + ".VideoCode", ""),
					MapCode = GetValueOrDefault(key + ".MapCode", ""),
					StationCode = GetValueOrDefault(key + ".StationCode", ""),
					HasMinuteCast = GetValueOrDefault(key + ".HasMinuteCast", false),
				};
				locations.Add(location);
			}

			// Reorders before broadcasting, so every listener sees the home location at index 0.
			locations = MoveHomeLocationToFront(locations);

			Messenger.Default.Send(new LocationsLoadedMessage { Locations = locations });

			LoggingService.LogMessage("Locations loaded.");
			return locations;
		}

		/// <summary>
		/// Writes the count, then each entry under its current index. If three entries were saved
		/// earlier and two now, the "location2.*" keys remain in storage, but LoadLocations never
		/// reads past the stored count.
		/// </summary>
		private void SaveLocations()
		{
			LoggingService.LogMessage("Saving locations.");

			AddOrUpdateValue("NumberOfLocations", _locations.Count);

			for (var i = 0; i < _locations.Count; i++)
				SaveLocation("location" + i, _locations[i]);

			LoggingService.LogMessage("Locations saved.");
		}

		private void SaveLocation(string key, LocationModel location)
		{
			AddOrUpdateValue(key + ".LocationType", location.LocationType);
			AddOrUpdateValue(key + ".DisplayName", location.DisplayName);
			AddOrUpdateValue(key + ".Nickname", location.Nickname);
			AddOrUpdateValue(key + ".FullName", location.FullName);
			AddOrUpdateValue(key + ".Address", location.Address);
			AddOrUpdateValue(key + ".AdminCode", location.AdminCode);
			AddOrUpdateValue(key + ".AdminDisplay", location.AdminDisplay);
			AddOrUpdateValue(key + ".CountryCode", location.CountryCode);
			AddOrUpdateValue(key + ".PostalCode", location.PostalCode);
			AddOrUpdateValue(key + ".LocationId", location.LocationId);
			AddOrUpdateValue(key + ".Latitude", location.Latitude);
			AddOrUpdateValue(key + ".LatitudeRaw", location.LatitudeRaw);
			AddOrUpdateValue(key + ".Longitude", location.Longitude);
			AddOrUpdateValue(key + ".LongitudeRaw", location.LongitudeRaw);
			AddOrUpdateValue(key + ".GmtOffSet", location.GmtOffSet);
			AddOrUpdateValue(key + ".DmaId", location.DmaId);
			AddOrUpdateValue(key + ".VideoCode", location.VideoCode);
			AddOrUpdateValue(key + ".MapCode", location.MapCode);
			AddOrUpdateValue(key + ".StationCode", location.StationCode);
			AddOrUpdateValue(key + ".HasMinuteCast", location.HasMinuteCast);
		}

		/// <summary>
		/// Finds the first entry whose LocationType has the Home flag and moves it to index 0 in
		/// place, returning the same collection. For example, [Favorite, Favorite, Home] finds
		/// index 2 and becomes [Home, Favorite, Favorite]. With no Home entry, or Home already
		/// first, the list is unchanged.
		/// </summary>
		private ObservableCollection<LocationModel> MoveHomeLocationToFront(ObservableCollection<LocationModel> locations)
		{
			var homeLocationIndex = 0;
			for (var index = 0; index < locations.Count; index++)
			{
				if (locations[index].LocationType.HasFlag(LocationType.Home))
				{
					homeLocationIndex = index;
					break;
				}
			}

			if (homeLocationIndex == 0) return locations;

			var homeLocation = locations[homeLocationIndex];
			locations.RemoveAt(homeLocationIndex);
			locations.Insert(0, homeLocation);

			return locations;
		}

		#endregion

		#region IsolatedStorageSettings

		/// <summary>
		/// Returns false only when the stored object equals value under == on object, which
		/// compares references. A value-type argument is boxed afresh on each call, so it is
		/// written and saved even when unchanged.
		/// </summary>
		private bool AddOrUpdateValue(string key, Object value)
		{
			if (_isoStorageSettings.Contains(key))
			{
				if (_isoStorageSettings[key] == value)
				{
					return false;
				}
				LoggingService.LogMessage("Updating Setting - key: " + key + ", value: " + value, LoggingLevel.Verbose);
				_isoStorageSettings[key] = value;
			}
			else
			{
				LoggingService.LogMessage("Creating Setting - key: " + key + ", value: " + value, LoggingLevel.Verbose);
				_isoStorageSettings.Add(key, value);
			}
			// Saving after every single write makes each change durable immediately.
			_isoStorageSettings.Save();
			return true;
		}

		/// <summary>
		/// The stored object is cast straight to the requested type. If the stored value is a
		/// different type, for example an int read as double, the unboxing cast throws
		/// InvalidCastException.
		/// </summary>
		public valueType GetValueOrDefault<valueType>(string key, valueType defaultValue)
		{
			if (!_isoStorageSettings.Contains(key)) return defaultValue;
			return (valueType)_isoStorageSettings[key];
		}

		#endregion
	}

	public class SettingsViewModelDesign : CaltetoViewModelBase, ISettingsViewModel
	{
		#region Properties

		private string _versionLabel;
		public string VersionLabel
		{
			get { return _versionLabel; }
			set { if (_versionLabel == value) return; _versionLabel = value; RaisePropertyChanged("VersionLabel"); }
		}

		public RelayCommand<bool> EulaAgreeButtonClicked { get; set; }

		#endregion

		#region Constructors

		public SettingsViewModelDesign()
		{
			Settings = LoadSettings();

			// Uses fixed version text instead of the resource major, minor and revision parts.
			VersionLabel = AppResources.Version + " 2.4.0";
		}

		#endregion

		#region Data Retrieval

		/// <summary>
		/// Returns a new SettingsModel without reading storage or sending SettingsLoadedMessage.
		/// </summary>
		public SettingsModel LoadSettings()
		{
			var settings = new SettingsModel();

			return settings;
		}

		public SettingsModel GetSettings()
		{
			return Settings;
		}
		#endregion
	}
}
