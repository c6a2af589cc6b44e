/*
 * Loads and formats the weather screen's data for the active location: current conditions, alerts,
 * MinuteCast, half-day and daily forecasts, and hourly items. The results become display strings
 * and bindable collections. Initialize resolves services from the SimpleIoc container and loads
 * data once. After that, MVVM Light messenger messages drive updates: an ActiveLocationMessage,
 * which SetActiveLocation also sends, triggers a forced reload, and a units change reloads with
 * the new unit flag. GetWeatherDataAsync runs the loaders in a fixed order and then sends a lock
 * screen message that this class also handles. Two dispatcher timers keep MinuteCast current (one
 * re-fetches it, one counts the active summary down each minute), and the SetActive helpers turn
 * an index into the active daily or hourly item with an "n/total" paging label.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Localization.Phone;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using GarroTo.Windows.Phone.Helpers;
using GarroTo.Windows.Phone.Resources;
using GarroTo.Windows.Services.Phone;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;

namespace GarroTo.Windows.Phone.ViewModels
{
	/// <summary>
	/// Screen state lives in backing fields that the loaders fill. Most bindable properties raise a
	/// change notification only when the value actually differs, so views refresh once per real
	/// change.
	/// </summary>
	public class MainViewModel : CaltetoViewModelBase, IMainViewModel
	{
		/// <summary>
		/// Fixed totals, not collection counts. Fifteen days means the daily loop reads 30 half-day
		/// entries, and the paging label always ends in /15 whatever DailyForecasts holds.
		/// </summary>
		private const int NumberOfDaysForecast = 15;
		/// <summary>
		/// The total used by SetActiveHourly for its label and next-page flag, independent of how
		/// many hourly items the service returned.
		/// </summary>
		private const int NumberOfHoursForecast = 72;
		/// <summary>
		/// Minimum gap, in days, that PromptUserForRating waits after the last stored prompt date.
		/// </summary>
		private const int NumberOfDaysBetweenRatingsPrompts = 30;

		/// <summary>
		/// Lowercase two-letter country codes. OnActiveLocationMessageReceived lowercases the
		/// location's CountryCode and looks it up here to decide whether MinuteCast is requested at
		/// all.
		/// </summary>
		private readonly List<string> _supportedMinuteCastLocations;
		/// <summary>
		/// Created in Initialize and indexed by each hourly item's UV text, so GetHourlyAsync
		/// depends on Initialize having run first.
		/// </summary>
		private LocalizedResources _resources;
		/// <summary>
		/// Captured once in Initialize. Its ShortDatePattern and ShortTimePattern choose day/month
		/// order and 12- or 24-hour labels, and GetDayName supplies the weekday qualifiers.
		/// </summary>
		private DateTimeFormatInfo _currentDateTimeInfo;

		/// <summary>
		/// Filled by LocationsLoadedMessage and iterated by SetActiveLocation and the live tile
		/// handler, so it is null until that message arrives.
		/// </summary>
		private ObservableCollection<LocationModel> _savedLocations;
		private ObservableCollection<GeoLocationModel> _geoLocations;
		private LocationModel _activeLocation;
		private bool _isAlertActive;

		/// <summary>
		/// Read from Settings in Initialize. Incoming UnitsTypeChangedMessage values are compared
		/// against it, so choosing the same units again does not trigger a reload.
		/// </summary>
		private UnitsType _unitsType;
		private CurrentConditionsModel _currentConditions;
		private ObservableCollection<HalfDayForecastModel> _halfDayForecasts;
		private ObservableCollection<ForecastModel> _dailyForecasts;
		private ObservableCollection<HourlyModel> _hourly;
		private HalfDayForecastModel _activeHalfDayForecast;
		private ForecastModel _activeForecast;
		private HourlyModel _activeHourly;
		private bool _hasMinuteCast;

		/// <summary>
		/// Set when a new active location arrives, so the next GetStreetAddressFromLatLong call
		/// geocodes again instead of reusing the cached address. It is cleared after each lookup.
		/// </summary>
		private bool _isMinuteCastLocationDirty;
		/// <summary>
		/// The latitude,longitude pair last sent to the MinuteCast service. It is compared with a
		/// fresh pair to decide whether the cached street address still applies.
		/// </summary>
		private string _minuteCastLatLonPair;
		private string _activeMinuteCastAddress;
		private string _minuteCastSummary;
		/// <summary>
		/// Minutes left in the current summary's countdown. It starts at the summary's CountMinute
		/// and drops by one on each summary timer tick; a value of 120 halts the countdown both at
		/// load and on each tick.
		/// </summary>
		private int _minuteCastSummaryMinute;
		private string _minuteCastPhrase;
		private ObservableCollection<MinuteCastSummaryModel> _minuteCastSummaries;
		/// <summary>
		/// Position in _minuteCastSummaries of the summary being counted down, advanced whenever
		/// the countdown reaches zero.
		/// </summary>
		private int _minuteCastSummaryIndex;
		private ObservableCollection<MinuteCastIntervalModel> _minuteCastIntervals;
		/// <summary>
		/// Holds only the first five intervals, rebuilt as a new collection on every MinuteCast
		/// load.
		/// </summary>
		private ObservableCollection<MinuteCastIntervalModel> _minuteCastIntervalsMagnified;
		private string _minuteCastIntervalFirstQuarterLabel;
		private string _minuteCastIntervalSecondQuarterLabel;
		private string _minuteCastIntervalThirdQuarterLabel;
		private string _activeMinuteCastSummary;
		private string _activeMinuteCastSummaryIcon;
		private bool _isMinuteCastIconVisible;
		private double _activeMinuteCastAngle;
		/// <summary>
		/// Re-fetches MinuteCast on each tick. It is created with a five-minute interval but
		/// started only by SetMinuteCastRefreshTime, and stopped when MinuteCast is unsupported or
		/// fails.
		/// </summary>
		private readonly System.Windows.Threading.DispatcherTimer _minuteCastTimer;
		/// <summary>
		/// Fires each minute to step the summary countdown. GetMinuteCastAsync starts or stops it
		/// depending on the first summary's count.
		/// </summary>
		private readonly System.Windows.Threading.DispatcherTimer _minuteCastSummaryTimer;
		/// <summary>
		/// SSML document used for StringToSpeak. The {0} slot receives MinuteCastSummary inside the
		/// prosody element.
		/// </summary>
		private const string MinuteCastSpeechTemplate = @"<speak version='1.0' xmlns='http://www.w3.org/2001/10/synthesis' xml:lang='en-US'>MinuteCast says <prosody pitch='+0%' rate='-0%'>{0}</prosody></speak>";

		private string _locationForecastSummary;
		private int _locationForecastSummarySeverity;
		private int _activeHalfDayForecastIndex;
		private int _activeForecastIndex;
		private string _activeForecastPaging;
		private bool _isNextForecastPageAvailable;
		private bool _isPreviousForecastPageAvailable;
		private int _activeHourlyIndex;
		private string _activeHourlyPaging;
		private bool _isNextHourlyPageAvailable;
		private bool _isPreviousHourlyPageAvailable;

		private WeatherConditionType _activeWeatherCondition;
		private string _mapOverlayImage;
		private bool _isNight;

		/// <summary>
		/// Gets or sets a value indicating whether the view model is loading.
		/// </summary>
		private bool _isLoading;

		private string _stringToSpeak;

		/// <summary>
		/// An instance of the AlertDataService used to retrieve the alert headlines
		/// </summary>
		protected IAlertDataService AlertService;

		/// <summary>
		/// An instance of the MessageDialogService
		/// </summary>
		protected IDialogService DialogService;

		/// <summary>
		/// An instance of the GeoCodeService
		/// </summary>
		protected IGeoCodeService GeoCodeService;

		public ObservableCollection<GeoLocationModel> GeoLocations
		{
			get { return _geoLocations; }
			set
			{
				if (_geoLocations == value)
					return;

				_geoLocations = value;
				RaisePropertyChanged(() => GeoLocations);
			}
		}

		public LocationModel ActiveLocation
		{
			get { return _activeLocation; }
			set
			{
				if (_activeLocation == value)
					return;

				_activeLocation = value;
				RaisePropertyChanged(() => ActiveLocation);
			}
		}

		public bool IsAlertActive
		{
			get { return _isAlertActive; }
			set
			{
				// There is no equality check here, so every assignment notifies the view, even one
				// that leaves the value unchanged.
				_isAlertActive = value;
				RaisePropertyChanged(() => IsAlertActive);
			}
		}

		public CurrentConditionsModel CurrentConditions
		{
			get { return _currentConditions; }
			set
			{
				if (_currentConditions == value)
					return;

				_currentConditions = value;
				RaisePropertyChanged(() => CurrentConditions);
			}
		}

		public ObservableCollection<HalfDayForecastModel> HalfDayForecasts
		{
			get { return _halfDayForecasts; }
			set
			{
				// Always notifies. GetForecastsAsync assigns the fresh service list here and then
				// reads index 0 and the day/night pairs back through this property.
				_halfDayForecasts = value;
				RaisePropertyChanged(() => HalfDayForecasts);
			}
		}

		public ObservableCollection<ForecastModel> DailyForecasts
		{
			get { return _dailyForecasts; }
			set
			{
				if (_dailyForecasts == value)
					return;

				_dailyForecasts = value;
				RaisePropertyChanged(() => DailyForecasts);
			}
		}

		public ObservableCollection<HourlyModel> Hourly
		{
			get { return _hourly; }
			set
			{
				if (_hourly == value)
					return;

				_hourly = value;
				RaisePropertyChanged(() => Hourly);
			}
		}

		public HalfDayForecastModel ActiveHalfDayForecast
		{
			get { return _activeHalfDayForecast; }
			set
			{
				if (_activeHalfDayForecast == value)
					return;

				_activeHalfDayForecast = value;
				RaisePropertyChanged(() => ActiveHalfDayForecast);
			}
		}

		public ForecastModel ActiveForecast
		{
			get { return _activeForecast; }
			set
			{
				// Unguarded, so when ActiveForecastIndex re-reads the same index after
				// DailyForecasts was rebuilt, the new item still reaches the view.
				_activeForecast = value;
				RaisePropertyChanged(() => ActiveForecast);
			}
		}

		public HourlyModel ActiveHourly
		{
			get { return _activeHourly; }
			set
			{
				if (_activeHourly == value)
					return;

				_activeHourly = value;
				RaisePropertyChanged(() => ActiveHourly);
			}
		}

		public bool HasMinuteCast
		{
			get { return _hasMinuteCast; }
			set
			{
				if (_hasMinuteCast == value)
					return;

				_hasMinuteCast = value;
				RaisePropertyChanged(() => HasMinuteCast);
			}
		}

		public string ActiveMinuteCastAddress
		{
			get { return _activeMinuteCastAddress; }
			set
			{
				if (_activeMinuteCastAddress == value)
					return;

				_activeMinuteCastAddress = value;
				RaisePropertyChanged(() => ActiveMinuteCastAddress);
			}
		}

		public string MinuteCastSummary
		{
			get { return _minuteCastSummary; }
			set
			{
				if (_minuteCastSummary == value)
					return;

				_minuteCastSummary = value;
				RaisePropertyChanged(() => MinuteCastSummary);
			}
		}

		public string MinuteCastPhrase
		{
			get { return _minuteCastPhrase; }
			set
			{
				if (_minuteCastPhrase == value)
					return;

				_minuteCastPhrase = value;
				RaisePropertyChanged(() => MinuteCastPhrase);
			}
		}

		public ObservableCollection<MinuteCastSummaryModel> MinuteCastSummaries
		{
			get { return _minuteCastSummaries; }
			set
			{
				if (_minuteCastSummaries == value)
					return;

				_minuteCastSummaries = value;
				RaisePropertyChanged(() => MinuteCastSummaries);
			}
		}

		public ObservableCollection<MinuteCastIntervalModel> MinuteCastIntervals
		{
			get { return _minuteCastIntervals; }
			set
			{
				// Always notifies. GetMinuteCastAsync empties and refills the same collection
				// instance and then reassigns it, and an equality guard would swallow that
				// reassignment.
				_minuteCastIntervals = value;
				RaisePropertyChanged(() => MinuteCastIntervals);
			}
		}

		public ObservableCollection<MinuteCastIntervalModel> MinuteCastIntervalsMagnified
		{
			get { return _minuteCastIntervalsMagnified; }
			set
			{
				// Always notifies; each MinuteCast load builds a new five-item collection and
				// assigns it here.
				_minuteCastIntervalsMagnified = value;
				RaisePropertyChanged(() => MinuteCastIntervalsMagnified);
			}
		}

		public string MinuteCastIntervalFirstQuarterLabel
		{
			get { return _minuteCastIntervalFirstQuarterLabel; }
			set
			{
				if (_minuteCastIntervalFirstQuarterLabel == value)
					return;

				_minuteCastIntervalFirstQuarterLabel = value;
				RaisePropertyChanged(() => MinuteCastIntervalFirstQuarterLabel);
			}
		}

		public string MinuteCastIntervalSecondQuarterLabel
		{
			get { return _minuteCastIntervalSecondQuarterLabel; }
			set
			{
				if (_minuteCastIntervalSecondQuarterLabel == value)
					return;

				_minuteCastIntervalSecondQuarterLabel = value;
				RaisePropertyChanged(() => MinuteCastIntervalSecondQuarterLabel);
			}
		}

		public string MinuteCastIntervalThirdQuarterLabel
		{
			get { return _minuteCastIntervalThirdQuarterLabel; }
			set
			{
				if (_minuteCastIntervalThirdQuarterLabel == value)
					return;

				_minuteCastIntervalThirdQuarterLabel = value;
				RaisePropertyChanged(() => MinuteCastIntervalThirdQuarterLabel);
			}
		}

		public string ActiveMinuteCastSummary
		{
			get { return _activeMinuteCastSummary; }
			set
			{
				if (_activeMinuteCastSummary == value)
					return;

				_activeMinuteCastSummary = value;
				RaisePropertyChanged(() => ActiveMinuteCastSummary);
			}
		}

		public string ActiveMinuteCastSummaryIcon
		{
			get { return _activeMinuteCastSummaryIcon; }
			set
			{
				if (_activeMinuteCastSummaryIcon == value)
					return;

				_activeMinuteCastSummaryIcon = value;
				RaisePropertyChanged(() => ActiveMinuteCastSummaryIcon);
			}
		}

		public bool IsMinuteCastIconVisible
		{
			get { return _isMinuteCastIconVisible; }
			set
			{
				if (_isMinuteCastIconVisible == value)
					return;

				_isMinuteCastIconVisible = value;
				RaisePropertyChanged(() => IsMinuteCastIconVisible);
			}
		}

		public double ActiveMinuteCastAngle
		{
			get { return _activeMinuteCastAngle; }
			set
			{
				if (_activeMinuteCastAngle == value)
					return;

				_activeMinuteCastAngle = value;
				RaisePropertyChanged(() => ActiveMinuteCastAngle);
			}
		}

		public string LocationForecastSummary
		{
			get { return _locationForecastSummary; }
			set
			{
				if (_locationForecastSummary == value)
					return;

				_locationForecastSummary = value;
				RaisePropertyChanged(() => LocationForecastSummary);
			}
		}

		public int LocationForecastSummarySeverity
		{
			get { return _locationForecastSummarySeverity; }
			set
			{
				if (_locationForecastSummarySeverity == value)
					return;

				_locationForecastSummarySeverity = value;
				RaisePropertyChanged(() => LocationForecastSummarySeverity);
			}
		}

		public int ActiveHalfDayForecastIndex
		{
			get { return _activeHalfDayForecastIndex; }
			set
			{
				if (_activeHalfDayForecastIndex == value)
					return;

				// The index change is raised first, then the matching half-day entry is looked up.
				// An index outside HalfDayForecasts throws from the collection indexer.
				_activeHalfDayForecastIndex = value;
				RaisePropertyChanged(() => ActiveHalfDayForecastIndex);
				ActiveHalfDayForecast = HalfDayForecasts[_activeHalfDayForecastIndex];
			}
		}

		public int ActiveForecastIndex
		{
			get { return _activeForecastIndex; }
			set
			{
				// With no equality guard, setting the same index again still reloads
				// ActiveForecast from the current DailyForecasts, which matters after a reload
				// replaced the list. An index outside DailyForecasts throws here.
				_activeForecastIndex = value;
				RaisePropertyChanged(() => ActiveForecastIndex);
				ActiveForecast = DailyForecasts[ActiveForecastIndex];
			}
		}

		public string ActiveForecastPaging
		{
			get { return _activeForecastPaging; }
			set
			{
				if (_activeForecastPaging == value)
					return;

				_activeForecastPaging = value;
				RaisePropertyChanged(() => ActiveForecastPaging);
			}
		}

		public bool IsNextForecastPageAvailable
		{
			get { return _isNextForecastPageAvailable; }
			set
			{
				if (_isNextForecastPageAvailable == value)
					return;

				_isNextForecastPageAvailable = value;
				RaisePropertyChanged(() => IsNextForecastPageAvailable);
			}
		}

		public bool IsPreviousForecastPageAvailable
		{
			get { return _isPreviousForecastPageAvailable; }
			set
			{
				if (_isPreviousForecastPageAvailable == value)
					return;

				_isPreviousForecastPageAvailable = value;
				RaisePropertyChanged(() => IsPreviousForecastPageAvailable);
			}
		}

		public int ActiveHourlyIndex
		{
			get { return _activeHourlyIndex; }
			set
			{
				// Works like ActiveForecastIndex but over Hourly; the value must be a valid index
				// into the current collection.
				_activeHourlyIndex = value;
				RaisePropertyChanged(() => ActiveHourlyIndex);
				ActiveHourly = Hourly[_activeHourlyIndex];
			}
		}

		public string ActiveHourlyPaging
		{
			get { return _activeHourlyPaging; }
			set
			{
				if (_activeHourlyPaging == value)
					return;

				_activeHourlyPaging = value;
				RaisePropertyChanged(() => ActiveHourlyPaging);
			}
		}

		public bool IsNextHourlyPageAvailable
		{
			get { return _isNextHourlyPageAvailable; }
			set
			{
				if (_isNextHourlyPageAvailable == value)
					return;

				_isNextHourlyPageAvailable = value;
				RaisePropertyChanged(() => IsNextHourlyPageAvailable);
			}
		}

		public bool IsPreviousHourlyPageAvailable
		{
			get { return _isPreviousHourlyPageAvailable; }
			set
			{
				if (_isPreviousHourlyPageAvailable == value)
					return;

				_isPreviousHourlyPageAvailable = value;
				RaisePropertyChanged(() => IsPreviousHourlyPageAvailable);
			}
		}

		public WeatherConditionType ActiveWeatherCondition
		{
			get { return _activeWeatherCondition; }
			set
			{
				// Set to Default in Initialize and later derived from the current conditions'
				// weather code through GetWeatherConditionFromWeatherCode.
				_activeWeatherCondition = value;
				RaisePropertyChanged(() => ActiveWeatherCondition);
			}
		}

		public string MapOverlayImage
		{
			get { return _mapOverlayImage; }
			set
			{
				if (_mapOverlayImage == value)
					return;

				_mapOverlayImage = value;
				RaisePropertyChanged(() => MapOverlayImage);
			}
		}

		public bool IsNight
		{
			get { return _isNight; }
			set
			{
				if (_isNight == value)
					return;

				_isNight = value;
				RaisePropertyChanged(() => IsNight);
			}
		}

		public bool IsLoading
		{
			get { return _isLoading; }
			set
			{
				if (_isLoading == value)
					return;

				_isLoading = value;
				RaisePropertyChanged(() => IsLoading);
			}
		}

		public string StringToSpeak
		{
			get { return _stringToSpeak; }
			set
			{
				if (_stringToSpeak == value)
					return;

				_stringToSpeak = value;
				RaisePropertyChanged(() => StringToSpeak);
			}
		}

		public MainViewModel()
		{
			// Built before the IsInitialized check, so the MinuteCast country lookup exists even
			// when the rest of construction is skipped.
			_supportedMinuteCastLocations = new List<string>{ "us", "be", "ca", "ch", "de", "fr", "gb", "ie", "jp", "lu", "nl", "es" };

			// If the base already reports initialization, construction stops here. No messenger
			// registration happens and no timers are created, leaving both readonly timer fields
			// null.
			if (IsInitialized) return;

			InitializeCommands();
			InitializeMessenger();

			// Five-minute MinuteCast refresh; its Tick handler reloads MinuteCast only.
			_minuteCastTimer = new System.Windows.Threading.DispatcherTimer
			{
				Interval = TimeSpan.FromMinutes(5)
			};
			_minuteCastTimer.Tick += OnMinuteCastTimerTick;

			// One-minute countdown for the active MinuteCast summary text.
			_minuteCastSummaryTimer = new System.Windows.Threading.DispatcherTimer
			{
				Interval = TimeSpan.FromMinutes(1)
			};
			_minuteCastSummaryTimer.Tick += OnMinuteCastSummaryTimerTick;
		}

		/// <summary>
		/// Runs once per instance: later calls return at the IsInitialized guard, and the flag is
		/// set only at the very end, after data loading. Because the method is async void, callers
		/// cannot await its completion.
		/// </summary>
		public override async void Initialize()
		{
			if (IsInitialized)
				return;

			// IsLoading brackets the whole initialization, so the view can show progress until it
			// is cleared near the end.
			IsLoading = true;
			base.Initialize();

			LoggingService.LogMessage("MainViewModel initializing...", LoggingLevel.Information);

			_resources = new LocalizedResources();

			/************************************************************************
			 * Get the current unit type from settings      							*
			 ************************************************************************/
			_unitsType = Settings.UnitType;
			_isAlertActive = false;

			/************************************************************************
			 * Instantiate the Web services                      			   		*
			 ************************************************************************/
			WeatherDataService = SimpleIoc.Default.GetInstance<IWeatherDataService>();
			// Language and unit flag are set on the service before any request; the flag is true
			// for metric.
			WeatherDataService.SetLanguageCode(Settings.Language.IsoCode);
			WeatherDataService.SetUnitsFlag(_unitsType == UnitsType.Metric);

			/************************************************************************
			 * Get the current culture                                              *
			 ************************************************************************/
			var currentCulture = Thread.CurrentThread.CurrentCulture;
			// Kept for date, weekday and time formatting in the loaders, so a culture change after
			// Initialize is not picked up.
			_currentDateTimeInfo = currentCulture.DateTimeFormat;


			/************************************************************************
			 * Instantiate the alert service                                        *
			 ************************************************************************/
			AlertService = SimpleIoc.Default.GetInstance<IAlertDataService>();

			/************************************************************************
			 * Instantiate the message dialog service                               *
			 ************************************************************************/
			DialogService = SimpleIoc.Default.GetInstance<IDialogService>();

			/************************************************************************
			 * Instantiate the GeoCode service                                      *
			 ************************************************************************/
			GeoCodeService = SimpleIoc.Default.GetInstance<IGeoCodeService>();

			ActiveWeatherCondition = WeatherConditionType.Default;

			// A fetch runs only if an active location already exists. Otherwise data loads when an
			// ActiveLocationMessage arrives.
			try
			{
				// If there is an active location, refresh the weather data
				if (ActiveLocation != null)
				{
					await GetWeatherDataAsync(ActiveLocation.LocationId);

					// The ad's location depends on GPS. With GPS on, it gets the device's raw
					// coordinates from Settings, formatted with the invariant culture; otherwise
					// it gets the active location's stored coordinates.
					if (Advertisement480X80 != null)
					{
						if (Settings.IsGpsEnabled)
						{
							Advertisement480X80.LocationType = "physical";
							Advertisement480X80.LocationLat = Settings.LocationLatRaw.ToString(CultureInfo.InvariantCulture);
							Advertisement480X80.LocationLon = Settings.LocationLonRaw.ToString(CultureInfo.InvariantCulture);
						}
						else
						{
							Advertisement480X80.LocationType = "weather";
							Advertisement480X80.LocationLat = ActiveLocation.Latitude;
							Advertisement480X80.LocationLon = ActiveLocation.Longitude;
						}

						Advertisement480X80.Location = ActiveLocation;
						RaisePropertyChanged(() => Advertisement480X80);
					}
				}
			}
			catch (Exception ex)
			{
				// Failures are logged and initialization continues, so the screen still finishes
				// loading without weather data.
				LoggingService.LogMessage("Error getting weather data: " + ex.Message, LoggingLevel.Information);
			}

			//Set the active halfday forecast index to -1 so it doesn't update without a valid, active halfday forecast
			_activeForecastIndex = -1;
			// The backing fields are set directly, bypassing the setters, which would index into
			// the collections.
			_activeHourlyIndex = -1;

			// Get DMA entry
			if (ActiveLocation != null)
				GetDmaEntry(ActiveLocation.DmaId);

			// Partnership is only switched on here, never off; the location change handler
			// recomputes it from both cobranding and attribution.
			if (IsDmaCobranded)
				IsPartnership = true;

			// Both background agents are restarted on every initialization.
			SimpleIoc.Default.GetInstance<ILiveTileService>().ResetPeriodicAgent();
			SimpleIoc.Default.GetInstance<ILockScreenService>().ResetPeriodicAgent();

			IsLoading = false;
			LoggingService.LogMessage("MainViewModel initialized.", LoggingLevel.Information);
			IsInitialized = true;

			// The push prompt needs an active location to offer. It appears only once, because
			// PromptForPushNotifications records that the user was asked.
			if(!Settings.HasUserBeenPromptedForPush && ActiveLocation != null)
				PromptForPushNotifications();
		}

		public void InitializeCommands()
		{
		}

		public void InitializeMessenger()
		{
			// Each registration uses this instance as recipient. The ActiveLocationMessage handler
			// therefore also receives the messages this class sends from SetActiveLocation.
			Messenger.Default.Register<ActiveLocationMessage>(this, OnActiveLocationMessageReceived);
			Messenger.Default.Register<UnitsTypeChangedMessage>(this, OnUnitsTypeChangedMessage);
			Messenger.Default.Register<LiveTileChangedMessage>(this, OnLiveTileChangedMessage);
			Messenger.Default.Register<LockScreenChangedMessage>(this, OnLockScreenChangedMessageReceived);
			Messenger.Default.Register<LocationsLoadedMessage>(this, OnLocationsLoadedMessageReceived);
		}

		protected override async void OnActiveLocationMessageReceived(ActiveLocationMessage activeLocationMessage)
		{
			// The base handler runs first; a message carrying the same location reference as the
			// current one is then ignored.
			base.OnActiveLocationMessageReceived(activeLocationMessage);

			if (ActiveLocation == activeLocationMessage.ActiveLocation) return;

			ActiveLocation = activeLocationMessage.ActiveLocation;
			IsLoading = true;

			// HasMinuteCast must be decided before GetWeatherDataAsync, because GetMinuteCastAsync
			// reads ActiveLocation.HasMinuteCast to choose between fetching and clearing. For
			// example, a CountryCode of "DE" becomes "de" and is found in the list.
			ActiveLocation.HasMinuteCast = HasMinuteCast = _supportedMinuteCastLocations.Contains(ActiveLocation.CountryCode.ToLower());
			// Marks the cached street address as stale and seeds it with the location's stored
			// address until geocoding replaces it.
			_isMinuteCastLocationDirty = true;
			_activeMinuteCastAddress = ActiveLocation.Address;
			ActiveMinuteCastSummary = "Locating...";

			// WeatherDataService is assigned in Initialize, so a message arriving before that only
			// updates the location and MinuteCast fields.
			if (WeatherDataService == null)
				return;

			// forceUpdate is true, so a location switch bypasses any data the service has cached.
			await GetWeatherDataAsync(ActiveLocation.LocationId, true);

			// Get DMA entry
			GetDmaEntry(ActiveLocation.DmaId);
			// Recomputed after the fetch, because GetForecastsAsync updates IsAttributed from the
			// new forecasts.
			IsPartnership = IsDmaCobranded || IsAttributed;

			IsLoading = false;
		}

		private async void OnUnitsTypeChangedMessage(UnitsTypeChangedMessage unitsTypeChangedMessage)
		{
			if (_unitsType == unitsTypeChangedMessage.UnitType) return;

			// Update the unit type
			_unitsType = unitsTypeChangedMessage.UnitType;
			// The service flag is true for any unit type other than English. All data is then
			// reloaded with forceUpdate so values come back in the new units.
			WeatherDataService.SetUnitsFlag(!(_unitsType == UnitsType.English));
			await GetWeatherDataAsync(ActiveLocation.LocationId, true);
		}

		private void OnLiveTileChangedMessage(LiveTileChangedMessage liveTileChangedMessage)
		{
			// Nothing happens when live tiles are enabled.
			if(liveTileChangedMessage.IsLiveTileEnabled) return;

			// With the agent stopped, each saved location's small, medium and large tiles are
			// redrawn from static asset images, and the tile service is then updated with the
			// current setting.
			SimpleIoc.Default.GetInstance<ILiveTileService>().StopPeriodicAgent();
			
			foreach (var location in _savedLocations)
			{
				LiveTile.CreateSmallLiveTileImage(new Uri("Assets/Tiles/LiveTileSmall.jpg", UriKind.Relative), location);
				LiveTile.CreateMediumLiveTileImage(new Uri("Assets/Tiles/SecondaryTile.jpg", UriKind.Relative), location);
				LiveTile.CreateLargeLiveTileImage(new Uri("Assets/Tiles/SecondaryTileLarge.jpg", UriKind.Relative), location);
			}

			SimpleIoc.Default.GetInstance<ILiveTileService>().Update(Settings.IsLiveTileEnabled);
		}

		private async void OnLockScreenChangedMessageReceived(LockScreenChangedMessage lockScreenChangedMessage)
		{
			// GetWeatherDataAsync sends this message after every load, so this handler runs
			// whenever fresh data is ready.
			var hasLockScreenAccess = await SimpleIoc.Default.GetInstance<ILockScreenService>().HasLockScreenAccess();

			// The lock screen is updated only when access is granted and the active location is
			// either missing or has the Clustered flag. Because HasFlag is used, Clustered
			// combined with other flags also qualifies.
			if (!hasLockScreenAccess || (ActiveLocation != null && !ActiveLocation.LocationType.HasFlag(LocationType.Clustered)))
			{
				return;
			}

			SimpleIoc.Default.GetInstance<ILockScreenService>().Update(ActiveLocation);
		}

		private void OnLocationsLoadedMessageReceived(LocationsLoadedMessage locationsLoadedMessage)
		{
			// Stored before the toast check, so the saved list is updated whether or not toasts
			// are enabled.
			_savedLocations = locationsLoadedMessage.Locations;

			if (!Settings.IsToastEnabled) return;

			// Register subscription for any Clustered locations
			var pushNotificationService = SimpleIoc.Default.GetInstance<IPushNotificationService>();

			foreach (var locationModel in _savedLocations)
			{
				// Uses exact equality, unlike the HasFlag test in the lock screen handler, so only
				// locations whose type is Clustered alone are registered for push.
				if(locationModel.LocationType == LocationType.Clustered)
					pushNotificationService.RegisterChannelUriWithService(locationModel);
			}
		}

		/// <summary>
		/// Returns false only when there is no network. Each loader below catches its own errors,
		/// so true means the sequence ran, not that every part succeeded; the alert lookup is not
		/// wrapped, and its exceptions reach the caller.
		/// </summary>
		public async Task<bool> GetWeatherDataAsync(string locationId, bool forceUpdate = false, bool setTransitionWeather = false)
		{
			//Ensure we have Internet Access
			if (!IsNetworkAvailable())
			{
				return false;
			}
			
			LoggingService.LogMessage("GetWeatherDataSync for locationID: " + locationId, LoggingLevel.Information);
			// Refresh the weather data for the active location

			// Get the Alerts
			var alerts = await AlertService.GetLocationAlerts(ActiveLocation.LocationId);
			// Alerts are fetched for ActiveLocation rather than the locationId argument.
			// IsAlertActive is true when at least one alert comes back.
			IsAlertActive = alerts.Count > 0;
			// The order matters: conditions set the ad sky code and the night flag, MinuteCast
			// reads the HasMinuteCast flag set beforehand, and all four loads finish before the
			// lock screen message below.
			await GetCurrentConditionsAsync(locationId, forceUpdate);
			await GetMinuteCastAsync();
			await GetForecastsAsync(locationId, forceUpdate);
			await GetHourlyAsync(locationId, forceUpdate);

			// We've loaded our needed data, tell the lock screen service that it can fire off now
			Messenger.Default.Send(new LockScreenChangedMessage { IsLockScreenEnabled = true });

			return true;
		}

		public async Task<bool> GetCurrentConditionsAsync(string locationId, bool forceUpdate = false)
		{
			try
			{
				var conditionsModel = await WeatherDataService.GetCurrentConditionsAsync(locationId, forceUpdate, true, WeatherUnitTypes.All);

				if (conditionsModel == null)
				{
					// A null result replaces CurrentConditions with an empty model, so bound
					// fields clear instead of showing the previous location.
					CurrentConditions = new CurrentConditionsModel();
					return false;
				}

				Advertisement480X80.CurrentSkyCode = conditionsModel.WeatherCode.ToString(CultureInfo.InvariantCulture);
				// The ad is given Fahrenheit: a metric reading is converted, for example 20
				// becomes 68, and an English reading is passed on as it is. Convert.ToInt32 throws
				// on a non-numeric temperature, which the catch reports as a failure before the
				// display strings are built.
				Advertisement480X80.CurrentTemperature = Settings.UnitType == UnitsType.Metric
					? ConvertToFaherenheit(Convert.ToInt32(conditionsModel.Temperature))
					: conditionsModel.Temperature;
				// The ad gets humidity as a bare number; for example, "65%" becomes "65".
				Advertisement480X80.CurrentHumidity = conditionsModel.Humidity.Replace("%", "");
				RaisePropertyChanged(() => Advertisement480X80);

				// Unit suffixes are appended to the model's own strings; for example, WindSpeed
				// "12" with unit "km/h" becomes "12 km/h". The ad values were read before this
				// step, so they stay unformatted.
				conditionsModel.Temperature = conditionsModel.Temperature + "°";
				conditionsModel.RealFeelTemperature = conditionsModel.RealFeelTemperature + "°";
				conditionsModel.GustSpeed = conditionsModel.GustSpeed + " " + conditionsModel.GustSpeedUnit;
				conditionsModel.WindSpeed = conditionsModel.WindSpeed + " " + conditionsModel.WindSpeedUnit;
				conditionsModel.Visibility = conditionsModel.Visibility + " " + conditionsModel.VisibilityUnit;
				conditionsModel.Pressure = conditionsModel.Pressure + " " + conditionsModel.PressureUnit;

				// Shifted by the location's GMT offset in hours; for example, 14:00 with offset -5
				// becomes 09:00. UpdateTime instead shows the device clock at load time.
				conditionsModel.UpdatedDateTime = conditionsModel.UpdatedDateTime.AddHours(ActiveLocation.GmtOffSet);
				conditionsModel.UpdateTime = AppResources.at + " " + DateTime.Now.ToString("h:mm tt", _currentDateTimeInfo);

				// Night mode and the background condition both come from this reading.
				IsNight = !conditionsModel.IsDayTime;
				ActiveWeatherCondition = GetWeatherConditionFromWeatherCode(conditionsModel.WeatherCode);

				CurrentConditions = conditionsModel;
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		public async Task<bool> GetForecastsAsync(string locationId, bool forceUpdate = false)
		{
			try
			{
				// The result replaces HalfDayForecasts outright, and an empty list stops the
				// method before index 0 is read.
				HalfDayForecasts =
					await WeatherDataService.GetHalfDayForecastsAsync(
						locationId, ForecastQueryDays.Fifteen,
						forceUpdate, true, WeatherUnitTypes.All);

				if (HalfDayForecasts.Count == 0)
					return false;

				LocationForecastSummary = HalfDayForecasts[0].LocalForecastSummary;
				LocationForecastSummarySeverity = HalfDayForecasts[0].LocalForecastSummarySeverity;
				// Attribution comes from the first half-day entry and is broadcast so other
				// recipients can react; it only ever turns IsPartnership on.
				IsAttributed = HalfDayForecasts[0].IsAttributed;
				Messenger.Default.Send(new IsAttributedMessage
				{
					IsAttributed = IsAttributed
				});

				if (IsAttributed)
					IsPartnership = true;

				// Built in a local collection and assigned once at the end, so the view sees a
				// complete list rather than one item at a time.
				var dailyForecasts = new ObservableCollection<ForecastModel>();
				var currentDate = DateTime.Now.Date;
				// Walks all thirty half-day entries in day/night pairs, so HalfDayForecasts must
				// hold NumberOfDaysForecast * 2 items; a shorter list throws and the catch leaves
				// DailyForecasts unchanged.
				for (var i = 0; i < NumberOfDaysForecast * 2; i += 2)
				{
					// Even index i is the day half and i + 1 the night half; entries 0 and 1 give
					// the first day, 28 and 29 the fifteenth. Pairs whose day entry is an
					// advertisement or an alarm headline are skipped, so DailyForecasts can hold
					// fewer than fifteen days.
					if (HalfDayForecasts[i].IsAdvertisement || HalfDayForecasts[i].ForecastType == HalfDayForecastType.WeatherAlarmHeadline)
						continue;

					// High, day phrase and day code come from the day half; low, night phrase and
					// moon phase from the night half. Each alarm flag is true if either half has
					// it. ShortDate is month first when the pattern contains "M/d", so 14 March
					// gives "3/14", otherwise "14/3".
					var forecastModel = new ForecastModel
					{
						Date = HalfDayForecasts[i].Date,
						ShortDate = _currentDateTimeInfo.ShortDatePattern.Contains("M/d") ? HalfDayForecasts[i].Date.ToString("M/d") : HalfDayForecasts[i].Date.ToString("d/M"),
						PredictedHi = HalfDayForecasts[i].PredictedHi + "°",
						PredictedLow = HalfDayForecasts[i + 1].PredictedLow + "°",
						PredictedTempsUnit = HalfDayForecasts[i].PredictedHiUnit,
						PredictedTemps = HalfDayForecasts[i].PredictedHi + "°/" + HalfDayForecasts[i + 1].PredictedLow + "°",
						PredictedRealFeelHi = HalfDayForecasts[i].PredictedRealFeelHi + "°",
						PredictedRealFeelLow = HalfDayForecasts[i + 1].PredictedRealFeelLow + "°",
						ShortPhraseDay = HalfDayForecasts[i].ShortPhrase,
						ShortPhraseNight = HalfDayForecasts[i + 1].ShortPhrase,
						WeatherCode = HalfDayForecasts[i].WeatherCode,
						WeatherCodeDay = HalfDayForecasts[i].WeatherCode,
						WeatherCodeNight = HalfDayForecasts[i + 1].WeatherCode,
						MoonPhase = HalfDayForecasts[i + 1].MoonPhase,
						HasWeatherAlarms = HalfDayForecasts[i].HasWeatherAlarm || HalfDayForecasts[i + 1].HasWeatherAlarm,
						HasWeatherAlarmRain = HalfDayForecasts[i].HasWeatherAlarmRain || HalfDayForecasts[i + 1].HasWeatherAlarmRain,
						HasWeatherAlarmSnow = HalfDayForecasts[i].HasWeatherAlarmSnow || HalfDayForecasts[i + 1].HasWeatherAlarmSnow,
						HasWeatherAlarmIce = HalfDayForecasts[i].HasWeatherAlarmIce || HalfDayForecasts[i + 1].HasWeatherAlarmIce,
						HasWeatherAlarmWindGusts = HalfDayForecasts[i].HasWeatherAlarmWindGusts || HalfDayForecasts[i + 1].HasWeatherAlarmWindGusts,
						HasWeatherAlarmWindSpeed = HalfDayForecasts[i].HasWeatherAlarmWindSpeed || HalfDayForecasts[i + 1].HasWeatherAlarmWindSpeed,
						HasWeatherAlarmThunderstorm = HalfDayForecasts[i].HasWeatherAlarmThunderstorm || HalfDayForecasts[i + 1].HasWeatherAlarmThunderstorm,
						AlarmsDay = HalfDayForecasts[i].Alarms,
						AlarmsNight = HalfDayForecasts[i + 1].Alarms,
						PrecipitationIceDay = HalfDayForecasts[i].PrecipationAmountIce + " " + HalfDayForecasts[i].PrecipationAmountIceUnits,
						PrecipitationIceNight = HalfDayForecasts[i + 1].PrecipationAmountIce + " " + HalfDayForecasts[i].PrecipationAmountIceUnits,
						PrecipitationRainDay = HalfDayForecasts[i].PrecipationAmountRain + " " + HalfDayForecasts[i].PrecipationAmountRainUnits,
						PrecipitationRainNight = HalfDayForecasts[i + 1].PrecipationAmountRain + " " + HalfDayForecasts[i].PrecipationAmountRainUnits,
						PrecipitationSnowDay = HalfDayForecasts[i].PrecipationAmountSnow + " " + HalfDayForecasts[i].PrecipationAmountSnowUnits,
						PrecipitationSnowNight = HalfDayForecasts[i + 1].PrecipationAmountSnow + " " + HalfDayForecasts[i].PrecipationAmountSnowUnits,
						WindSpeedDay = HalfDayForecasts[i].WindSpeed + " " + HalfDayForecasts[i].WindSpeedUnit,
						WindSpeedNight = HalfDayForecasts[i + 1].WindSpeed + " " + HalfDayForecasts[i].WindSpeedUnit,
						GustSpeedDay = HalfDayForecasts[i].GustSpeed + " " + HalfDayForecasts[i].GustSpeedUnit,
						GustSpeedNight = HalfDayForecasts[i + 1].GustSpeed + " " + HalfDayForecasts[i].GustSpeedUnit,
					};

					// The qualifier is TODAY or TOMORROW by date relative to the device's current
					// date; otherwise it is the upper-cased weekday name from the captured
					// culture.
					if (HalfDayForecasts[i].Date.Date == currentDate)
					{
						forecastModel.ShortDateQualifier = AppResources.Today.ToUpper();
					}
					else if (HalfDayForecasts[i].Date.Date == currentDate.AddDays(1))
					{
						forecastModel.ShortDateQualifier = AppResources.Tomorrow.ToUpper();
					}
					else
					{
						forecastModel.ShortDateQualifier = _currentDateTimeInfo.GetDayName(HalfDayForecasts[i].Date.DayOfWeek).ToUpper();
					}

					// Thunderstorm probabilities are usually low with thunder in the phrase. We'll go ahead and cap this at 75% and add a plus.
					if (HalfDayForecasts[i].PrecipationAmountThunderstorms > 75)
					{
						// For example, 80 gives "75+%" while 75 gives "75%", because the test is
						// strictly greater.
						forecastModel.ThunderstormProbabilityDay = "75+%";
					}
					else
					{
						forecastModel.ThunderstormProbabilityDay = HalfDayForecasts[i].PrecipationAmountThunderstorms + "%";
					}

					if (HalfDayForecasts[i + 1].PrecipationAmountThunderstorms > 75)
					{
						forecastModel.ThunderstormProbabilityNight = "75+%";
					}
					else
					{
						forecastModel.ThunderstormProbabilityNight = HalfDayForecasts[i + 1].PrecipationAmountThunderstorms + "%";
					}

					dailyForecasts.Add(forecastModel);
				}

				// Assigned before the ad code below, which reads DailyForecasts[0].
				DailyForecasts = dailyForecasts;

				// Set the weather code so the integrated banner ad shows the correct image
				Advertisement480X80.ForecastDaySkyCode = DailyForecasts[0].WeatherCode
					.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged(() => Advertisement480X80);
			}
			catch (Exception)
			{
			}
			return true;
		}

		public async Task<bool> GetHourlyAsync(string locationId, bool forceUpdate = false)
		{
			try
			{
				// Items are formatted in place on the returned collection, which is then assigned
				// to Hourly.
				var hourly =
					await WeatherDataService.GetHourlyAsync(locationId,
						forceUpdate, WeatherUnitTypes.All);

				if (hourly.Count == 0)
					return false;

				var currentDate = DateTime.Now.Date;


				foreach (var hour in hourly)
				{
					// A short time pattern containing H gives 24-hour labels, so 14:00 shows "14";
					// otherwise it shows "2 PM". The % prefix makes H a single custom specifier,
					// since a lone "H" would be read as a standard format string.
					if (_currentDateTimeInfo.ShortTimePattern.Contains("H"))
					{
						hour.ShortTime = hour.Date.ToString("%H");
					}
					else
					{
						hour.ShortTime = hour.Date.ToString("h tt");
					}

					// Uses the same Today/Tomorrow/weekday labelling as the daily forecasts.
					if (hour.Date.Date == currentDate)
					{
						hour.ShortTimeQualifier = AppResources.Today.ToUpper();
					}
					else if (hour.Date.Date == currentDate.AddDays(1))
					{
						hour.ShortTimeQualifier = AppResources.Tomorrow.ToUpper();
					}
					else
					{
						hour.ShortTimeQualifier = _currentDateTimeInfo.GetDayName(hour.Date.DayOfWeek).ToUpper();
					}

					// Suffixes turn raw values into display text; for example, temperature "21"
					// becomes "21°" and humidity "60" becomes "60%".
					hour.PredictedTemperature += "°";
					hour.PredictedRealFeel += "°";
					// UV text passes through the resource indexer and then GetLocalizedUvText
					// before display.
					hour.UvText = _resources[hour.UvText];
					hour.Humidity += "%";
					hour.GustSpeed = hour.GustSpeed + " " + hour.GustSpeedUnit;
					hour.WindSpeed = hour.WindSpeed + " " + hour.WindSpeedUnit;
					hour.UvText = GetLocalizedUvText(hour.UvText);

					hour.PrecipationAmountIce = hour.PrecipationAmountIce + " " + hour.PrecipationAmountIceUnits;
					hour.PrecipationAmountRain = hour.PrecipationAmountRain + " " + hour.PrecipationAmountRainUnits;
					hour.PrecipationAmountSnow = hour.PrecipationAmountSnow + " " + hour.PrecipationAmountSnowUnits;
				}

				// Assigned only after every item is formatted, so an exception part way through
				// leaves Hourly at its previous value.
				Hourly = hourly;
			}
			catch (Exception)
			{
			}
			return true;
		}

		public async Task<bool> GetMinuteCastAsync()
		{
			// Unsupported locations clear the MinuteCast text and stop the refresh timer. The
			// decision uses the flag set in OnActiveLocationMessageReceived.
			if (!ActiveLocation.HasMinuteCast)
			{
				MinuteCastPhrase = "";
				MinuteCastSummary = "";
				_minuteCastTimer.Stop();
				return false;
			}

			// Stored so GetStreetAddressFromLatLong can tell whether the location has changed
			// since this fetch.
			_minuteCastLatLonPair = GetLatLonPair();

			try
			{
				var minuteCastModel = await WeatherDataService.GetMinuteCastAsync(_minuteCastLatLonPair);

				// A missing model, or one with no intervals, hides MinuteCast without touching the
				// timers.
				if (minuteCastModel == null || minuteCastModel.Intervals.Count == 0)
				{
					HasMinuteCast = false;
					return false;
				}

				HasMinuteCast = true;
				MinuteCastPhrase = minuteCastModel.Phrases.Phrase;

				// Summaries are copied into a new collection on each load, replacing the previous
				// set.
				_minuteCastSummaries = new ObservableCollection<MinuteCastSummaryModel>();
				foreach (var summary in minuteCastModel.Summaries)
				{
					var minuteCastSummaryModel = new MinuteCastSummaryModel
					{
						CountMinute = summary.CountMinute,
						EndMinute = summary.EndMinute,
						MinuteText = summary.MinuteText,
						MinutesText = summary.MinutesText,
						StartMinute = summary.StartMinute
					};
					_minuteCastSummaries.Add(minuteCastSummaryModel);
				}

				// Show the first summary
				_minuteCastSummaryIndex = 0;
				// CountMinute is converted to an int to seed the countdown; a non-numeric value
				// throws into the catch below.
				_minuteCastSummaryMinute = Convert.ToInt32(_minuteCastSummaries[_minuteCastSummaryIndex].CountMinute);
				BuildMinuteCastSummary();

				// If the first summary counts 120, the countdown timer stays stopped; any other
				// value starts it.
				if (_minuteCastSummaryMinute != 120)
				{
					_minuteCastSummaryTimer.Start();
				}
				else
				{
					_minuteCastSummaryTimer.Stop();
				}


				// Remove all intervals
				if (_minuteCastIntervals == null)
				{
					_minuteCastIntervals = new ObservableCollection<MinuteCastIntervalModel>();
				}
				else
				{
					// Removes from the front once per existing item, so the collection instance
					// already bound to the view is emptied rather than replaced.
					for (var i = _minuteCastIntervals.Count; i > 0; i--)
					{
						MinuteCastIntervals.RemoveAt(0);
					}
				}

				foreach (var interval in minuteCastModel.Intervals)
				{
					// DateTime.Parse uses the current culture, and the result is shown in the
					// culture's short time format.
					var dateTime = DateTime.Parse(interval.StartDateTime);

					// Find display icon
					var icon = GetMinuteCastIcon(interval);

					var minuteCastIntervalModel = new MinuteCastIntervalModel
					{
						ShortPhrase = interval.ShortPhrase,
						DisplayTime = dateTime.ToShortTimeString(),
						Color = interval.Color,
						Red = interval.Red,
						Green = interval.Green,
						Blue = interval.Blue,
						Icon = icon,
						PrecipitationType = interval.PrecipitationType
					};
					_minuteCastIntervals.Add(minuteCastIntervalModel);
				}
				MinuteCastIntervals = _minuteCastIntervals;

				// The zoomed view takes the first five intervals. With fewer than five the indexer
				// throws, and the catch then sets HasMinuteCast to false.
				_minuteCastIntervalsMagnified = new ObservableCollection<MinuteCastIntervalModel>();
				for (var i = 0; i < 5; i++)
				{
					_minuteCastIntervalsMagnified.Add(MinuteCastIntervals[i]);
				}
				MinuteCastIntervalsMagnified = _minuteCastIntervalsMagnified;

				// Tick labels use integer division: 120 intervals give 30, 60 and 90, and 10
				// intervals give 2, 5 and 7.
				MinuteCastIntervalFirstQuarterLabel = (MinuteCastIntervals.Count / 4).ToString(CultureInfo.InvariantCulture);
				MinuteCastIntervalSecondQuarterLabel = (2 * MinuteCastIntervals.Count / 4).ToString(CultureInfo.InvariantCulture);
				MinuteCastIntervalThirdQuarterLabel = (3 * MinuteCastIntervals.Count / 4).ToString(CultureInfo.InvariantCulture);

				// The headline pairs the first interval's phrase with its start time.
				ActiveMinuteCastSummary = MinuteCastIntervals[0].ShortPhrase + " " + MinuteCastIntervals[0].DisplayTime;
				ActiveMinuteCastSummaryIcon = "";

				// Picks the first interval whose icon shows precipitation, skipping empty icons
				// and the no-precipitation image.
				foreach (var minuteCastItem in MinuteCastIntervals)
				{
					if (string.IsNullOrEmpty(minuteCastItem.Icon) || minuteCastItem.Icon == "/Assets/MinuteCast/no_precipitation.png") continue;
					ActiveMinuteCastSummaryIcon = minuteCastItem.Icon;
					break;
				}

				// Default to first icon if none is found
				if (String.IsNullOrEmpty(ActiveMinuteCastSummaryIcon))
				{
					ActiveMinuteCastSummaryIcon = MinuteCastIntervals[0].Icon;
				}

				IsMinuteCastIconVisible = true;

				// Built last, so it uses the summary text that BuildMinuteCastSummary produced
				// above.
				StringToSpeak = string.Format(MinuteCastSpeechTemplate, MinuteCastSummary);
			}
			catch (Exception)
			{
				// Any failure, including too few intervals or a bad summary count, stops the
				// refresh timer and hides MinuteCast.
				_minuteCastTimer.Stop();
				HasMinuteCast = false;
				return false;
			}
			return true;
		}

		private string GetLatLonPair()
		{
			// Raw coordinates are used unless both are empty, in which case the display Latitude
			// and Longitude are used. Commas become dots so decimal-comma values don't clash with
			// the separator; for example, "47,5" and "8,2" give "47.5,8.2".
			return string.IsNullOrEmpty(ActiveLocation.LatitudeRaw) && string.IsNullOrEmpty(ActiveLocation.LongitudeRaw)
					? ActiveLocation.Latitude.Replace(",", ".") + "," + ActiveLocation.Longitude.Replace(",", ".")
					: ActiveLocation.LatitudeRaw.Replace(",", ".") + "," + ActiveLocation.LongitudeRaw.Replace(",", ".");
		}

		public async Task<string> GetStreetAddressFromLatLong()
		{
			// The cached address is reused only when the location isn't marked dirty, the pair
			// matches the last MinuteCast fetch, and the cache holds a real address rather than
			// empty or the error text.
			var newLatLonPair = GetLatLonPair();

			// Re-Use Address
			if (!_isMinuteCastLocationDirty && newLatLonPair == _minuteCastLatLonPair && !string.IsNullOrEmpty(_activeMinuteCastAddress) && _activeMinuteCastAddress != "Error finding street address...")
			{
				return _activeMinuteCastAddress;
			}

			// A successful lookup is written back to ActiveLocation.Address and broadcast; the
			// dirty flag is cleared either way.
			ActiveMinuteCastAddress = await GeoCodeService.GetStreetAddressAsync(newLatLonPair);

			if (!string.IsNullOrEmpty(ActiveMinuteCastAddress))
			{
				ActiveLocation.Address = ActiveMinuteCastAddress;
				Messenger.Default.Send(new ActiveLoationAddressChangedMessage { Address = ActiveMinuteCastAddress });
			}

			_isMinuteCastLocationDirty = false;

			// An empty result stores the error text in ActiveMinuteCastAddress. The reuse check
			// excludes that text, so the next call geocodes again.
			return string.IsNullOrEmpty(ActiveMinuteCastAddress) ?
			ActiveMinuteCastAddress = "Error finding street address..." :
			ActiveMinuteCastAddress;
		}

		private string GetMinuteCastIcon(MinuteCastIntervalModel interval)
		{
			// Set no precipitation
			if (interval.PrecipitationType == null)
			{
				return "/Assets/MinuteCast/no_precipitation.png";
			}

			// The path is a type prefix plus a threshold suffix, both matched case-insensitively:
			// rain with moderate gives "/Assets/MinuteCast/rain_medium.png", and rain with light
			// gives "rain_.png". A null type maps to the no-precipitation image; an empty type
			// gives an empty string, which the summary icon search skips.
			var iconUrl = "/Assets/MinuteCast/";

			if (String.IsNullOrEmpty(interval.PrecipitationType)) return "";
			switch (interval.PrecipitationType.ToLower())
			{
				case "rain":
					iconUrl += "rain_";
					break;
				case "snow":
					iconUrl += "snow_";
					break;
				case "ice":
					iconUrl += "ice_";
					break;
				case "mix":
					iconUrl += "mix_";
					break;
			}
			
			switch (interval.Threshold.ToLower())
			{
				case "light":
					iconUrl = iconUrl + "";
					break;
				case "light-moderate":
					iconUrl += "low";
					break;
				case "moderate":
					iconUrl += "medium";
					break;
				case "heavy":
					iconUrl += "heavy";
					break;
			}
				
			iconUrl += ".png";

			return iconUrl;
		}

		private async void OnMinuteCastTimerTick(object sender, EventArgs args)
		{
			// Reloads MinuteCast only, not the other weather data. Being async void, it returns to
			// the timer without waiting for the fetch.
			await GetMinuteCastAsync();
		}

		private void OnMinuteCastSummaryTimerTick(object sender, EventArgs args)
		{
			// A count of 120 leaves the summary text untouched.
			if (_minuteCastSummaryMinute == 120)
			{
				return;
			}

			// Counts the summary down once a minute; when it reaches zero the next summary's
			// CountMinute takes over, and past the last summary the countdown stops.
			_minuteCastSummaryMinute--;

			// Example with counts 3 and 10: 3 shows at load, then 2 and 1 on the next ticks. The
			// third tick reaches 0 and switches to the second summary, which shows 10.
			if (_minuteCastSummaryMinute <= 0)
			{
				_minuteCastSummaryIndex++;
				if (_minuteCastSummaryIndex >= _minuteCastSummaries.Count)
				{
					_minuteCastSummaryTimer.Stop();
					return;
				}
				_minuteCastSummaryMinute = Convert.ToInt32(_minuteCastSummaries[_minuteCastSummaryIndex].CountMinute);
			}

			BuildMinuteCastSummary();
		}

		private void BuildMinuteCastSummary()
		{
			// The active summary's text, singular for one minute; the placeholder is replaced in
			// upper or lower case. If neither form is present, MinuteCastSummary keeps its
			// previous value.
			var summary = _minuteCastSummaries[_minuteCastSummaryIndex];
			// For example, 5 minutes with a text such as "in %MINUTE_VALUE min" gives "in 5 min".
			var minuteText = _minuteCastSummaryMinute == 1 ? summary.MinuteText : summary.MinutesText;
			if (minuteText.Contains("%MINUTE_VALUE"))
			{
				MinuteCastSummary = minuteText.Replace("%MINUTE_VALUE", _minuteCastSummaryMinute.ToString());
			}

			if (minuteText.Contains("%minute_value"))
			{
				MinuteCastSummary = minuteText.Replace("%minute_value", _minuteCastSummaryMinute.ToString());
			}
		}

		public void SetActiveForecast(int foreastIndex)
		{
			// The index is applied first, which loads ActiveForecast. The label and flags use the
			// fixed fifteen-day total: index 2 gives "3/15", next is off only at index 14, and
			// previous is on from index 1.
			ActiveForecastIndex = foreastIndex;
			ActiveForecastPaging = ActiveForecastIndex + 1 + "/" + NumberOfDaysForecast;
			IsNextForecastPageAvailable = !(ActiveForecastIndex + 1 == NumberOfDaysForecast);
			IsPreviousForecastPageAvailable = (ActiveForecastIndex - 1) >= 0;
		}

		public void SetActiveForecast(ForecastModel forecastModel)
		{
			// Models not in the current DailyForecasts, such as ones from an earlier load, are
			// ignored.
			if (!DailyForecasts.Contains(forecastModel))
				return;

			SetActiveForecast(DailyForecasts.IndexOf(forecastModel));
		}

		public void SetActiveHourly(int hourlyIndex)
		{
			// Same paging over 72 hours: index 0 gives "1/72" with previous disabled, and index 71
			// disables next.
			ActiveHourlyIndex = hourlyIndex;
			ActiveHourlyPaging = ActiveHourlyIndex + 1 + "/" + NumberOfHoursForecast;
			IsNextHourlyPageAvailable = !(ActiveHourlyIndex + 1 == NumberOfHoursForecast);
			IsPreviousHourlyPageAvailable = (ActiveHourlyIndex - 1) >= 0;
		}

		public void SetActiveHourly(HourlyModel hourlyModel)
		{
			// Models not in the current Hourly collection are ignored.
			if (!Hourly.Contains(hourlyModel))
				return;

			SetActiveHourly(Hourly.IndexOf(hourlyModel));
		}

		private static WeatherConditionType GetWeatherConditionFromWeatherCode(int weatherCode)
		{
			// Maps numeric weather codes onto background condition types, with several codes
			// sharing a type. Any code not listed, such as 9, 10, 27, 28 or anything above 44,
			// falls to Clear.
			switch (weatherCode)
			{
				case 1:
					return WeatherConditionType.Sunny;
				case 2:
				case 3:
					return WeatherConditionType.PC;
				case 4:
				case 6:
				case 7:
				case 8:
					return WeatherConditionType.Clouds;
				case 5:
					return WeatherConditionType.Haze;
				case 11:
					return WeatherConditionType.Fog;
				case 12:
					return WeatherConditionType.Showers;
				case 13:
				case 14:
					return WeatherConditionType.MostlyCloudy;
				case 18:
					return WeatherConditionType.Rain;
				case 15:
				case 41:
				case 42:
					return WeatherConditionType.Thunderstorm;
				case 16:
				case 17:
					return WeatherConditionType.MostlyCloudyThunderstorm;
				case 19:
					return WeatherConditionType.Flurries;
				case 43:
					return WeatherConditionType.MostlyCloudyFlurries;
				case 20:
				case 21:
					return WeatherConditionType.MostlyCloudyFlurries;
				case 22:
				case 23:
				case 44:
					return WeatherConditionType.Snow;
				case 24:
				case 25:
					return WeatherConditionType.Sleet;
				case 26:
				case 29:
					return WeatherConditionType.ICE;
				case 30:
					return WeatherConditionType.Hot;
				case 31:
					return WeatherConditionType.Cold;
				case 32:
					return WeatherConditionType.Windy;
				case 33:
					return WeatherConditionType.ClearNight;
				case 34:
				case 35:
				case 36:
					return WeatherConditionType.PC;
				case 37:
				case 38:
					return WeatherConditionType.Clouds;
				case 39:
				case 40:
					return WeatherConditionType.Showers;
				default:
					return WeatherConditionType.Clear;
			}
		}

		private static string ConvertToFaherenheit(int celsiusTemp)
		{
			// Integer arithmetic truncates toward zero: 21 gives 189 / 5 = 37, plus 32 = 69, and
			// -3 gives -27 / 5 = -5, plus 32 = 27.
			return ((celsiusTemp * 9) / 5 + 32).ToString(CultureInfo.InvariantCulture);
		}

		private static string GetLocalizedUvText(string uvText)
		{
			// Matches exact English category names; anything else, including null, returns the Low
			// text.
			switch (uvText)
			{
				case "Low":
					return AppResources.Low;
				case "Moderate":
					return AppResources.Moderate;
				case "High":
					return AppResources.High;
				case "Very High":
					return AppResources.VeryHigh;
				case "Extreme":
					return AppResources.Extreme;
				default:
					return AppResources.Low;
			}
		}

		public void SetActiveLocation(string locationId)
		{
			// Local variable to hold the index of the location to set
			var locationIndex = -1;

			// Linear search by LocationId; the first match wins.
			for (var i = 0; i < _savedLocations.Count; i++)
			{
				if (_savedLocations[i].LocationId != locationId) continue;

				locationIndex = i;
				break;
			}

			// If we couldn't find the location, return without doing anything
			if (locationIndex < 0)
				return;

			// Sends a message rather than setting ActiveLocation directly, so this instance's own
			// handler and every other registered recipient switch together and the reload runs.
			Messenger.Default.Send(new ActiveLocationMessage { ActiveLocation = _savedLocations[locationIndex] });
		}

		private void PromptUserForRating()
		{
			// The prompt shows only when more than thirty days have passed since
			// Settings.LastRatingsPromptDate; this method does not update that date.
			if (Settings.LastRatingsPromptDate.AddDays(NumberOfDaysBetweenRatingsPrompts) >= DateTime.Now)
				return;

			SimpleIoc.Default.GetInstance<IDialogService>().ShowPromptUserForRating();
		}

		private void PromptForPushNotifications()
		{
			// DialogService is resolved in Initialize. Before that the prompt is skipped and the
			// setting stays unset, so the prompt can still appear later.
			if (DialogService == null)
				return;

			DialogService.ShowPromptForPushNotification(ActiveLocation);
			// Recording and broadcasting the prompt stops Initialize from asking again.
			Settings.HasUserBeenPromptedForPush = true;
			Messenger.Default.Send(new PushNotificationPromptChangedMessage { HasUserBeenPromptedForPush = true });
		}

		public void SetMinuteCastRefreshTime(int interval)
		{
			// Stopping before changing Interval restarts the wait, so the next refresh comes a
			// full interval of minutes from now.
			_minuteCastTimer.Stop();
			_minuteCastTimer.Interval = TimeSpan.FromMinutes(interval);
			_minuteCastTimer.Start();
		}

		public async void RequstLocationSuggestions(string query)
		{
			// The geocoding service is resolved from the container on each call instead of using
			// the GeoCodeService field, so this works before Initialize.
			var geoCodeService = SimpleIoc.Default.GetInstance<IGeoCodeService>();

			var resourceSets = await geoCodeService.GetLocationsFromQueryAsync(query);

			var geoLocations = new ObservableCollection<GeoLocationModel>();
			// A null or empty result leaves GeoLocations unchanged. Otherwise it is replaced, even
			// by an empty list when nothing passes the country filter.
			if (resourceSets == null || resourceSets.Count < 1) return;

			var locations = resourceSets[0].resources;

			foreach (var location in locations)
			{
				// Keeps only results whose countryRegion text exactly matches one of five English
				// country names.
				if (location.address.countryRegion != "Canada" &&
					location.address.countryRegion != "Ireland" &&
					location.address.countryRegion != "Japan" &&
					location.address.countryRegion != "United Kingdom" &&
					location.address.countryRegion != "United States")
				{
					continue;
				}

				// coordinates[0] is read as latitude and coordinates[1] as longitude.
				var geoLocationModel = new GeoLocationModel
				{
					Name = location.name,
					Lat = location.point.coordinates[0],
					Lon = location.point.coordinates[1]
				};
				
				geoLocations.Add(geoLocationModel);
				
			}

			GeoLocations = geoLocations;
		}
	}
}
