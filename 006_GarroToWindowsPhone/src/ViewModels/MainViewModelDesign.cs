/*
 * Supplies fixed and randomly generated weather data so a designer can render the main weather
 * screen without a live data source. The constructor calls Initialize. Initialize sets the
 * location and runs the current-conditions, forecast, hourly and minute-level loaders in that
 * order. It then sets the icon code, the paging strings built from the indices those loaders left,
 * the branding flags and a placeholder geo-location list. Each public property stores into a
 * backing field and raises a change notification, most only when the value differs, and the
 * half-day and hourly index setters also copy the selected list entry into the matching active
 * property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Phone.ViewModels
{
    /// <summary>
    /// This class contains static design data
    /// and will be used by the designer only.
    /// </summary>
	public class MainViewModelDesign : CaltetoViewModelBase, IMainViewModel
	{
		/// <summary>
		/// Each of the 25 days adds a day entry and then a night entry to HalfDayForecasts, so that
		/// list holds 50 items; the count is also the denominator of ActiveForecastPaging.
		/// </summary>
		private const int NumberOfDaysForecast = 25;
		/// <summary>
		/// Number of HourlyModel entries GetHourly builds, and the denominator of
		/// ActiveHourlyPaging.
		/// </summary>
		private const int NumberOfHoursForecast = 72;

		private LocationModel _activeLocation;
		public LocationModel ActiveLocation
		{
			get { return _activeLocation; }
			// Like most setters here, it returns early when the value is unchanged, so bound views
			// get no redundant change notification.
			set
			{
				if (_activeLocation == value) return;

				_activeLocation = value;
				RaisePropertyChanged(() => ActiveLocation);
			}
		}

		private ObservableCollection<GeoLocationModel> _geoLocations;
		public ObservableCollection<GeoLocationModel> GeoLocations
		{
			get { return _geoLocations; }
			set
			{
				if (_geoLocations == value)
				{
					return;
				}

				_geoLocations = value;
				RaisePropertyChanged(() => GeoLocations);
			}
		}

		private bool _isAlertActive;
		public bool IsAlertActive
		{
			get { return _isAlertActive; }
			set
			{
				if (_isAlertActive == value) return;

				_isAlertActive = value;
				RaisePropertyChanged(() => IsAlertActive);
			}
		}

		private CurrentConditionsModel _currentConditions;
		public CurrentConditionsModel CurrentConditions
		{
			get { return _currentConditions; }
			set
			{
				if (_currentConditions == value)
				{
					return;
				}

				_currentConditions = value;
				RaisePropertyChanged(() => CurrentConditions);
			}
		}

		private ObservableCollection<HalfDayForecastModel> _halfDayForecasts;
		public ObservableCollection<HalfDayForecastModel> HalfDayForecasts
		{
			get { return _halfDayForecasts; }
			set
			{
				// Unlike most setters, this one has no equality check, so assigning the same
				// collection again still raises the notification.
				_halfDayForecasts = value;
				RaisePropertyChanged(() => HalfDayForecasts);
			}
		}

		private ObservableCollection<ForecastModel> _dailyForecasts;
		public ObservableCollection<ForecastModel> DailyForecasts
		{
			get { return _dailyForecasts; }
			set
			{
				if (_dailyForecasts == value) return;

				_dailyForecasts = value;
				RaisePropertyChanged(() => DailyForecasts);
			}
		}

		private ObservableCollection<HourlyModel> _hourly;
		public ObservableCollection<HourlyModel> Hourly
		{
			get { return _hourly; }
			set
			{
				if (_hourly == value)
				{
					return;
				}

				_hourly = value;
				RaisePropertyChanged(() => Hourly);
			}
		}

		private bool _hasMinuteCast;
		public bool HasMinuteCast
		{
			get { return _hasMinuteCast; }
			set
			{
				if (_hasMinuteCast == value) return;
				_hasMinuteCast = value;

				RaisePropertyChanged(() => HasMinuteCast);
			}
		}

		private string _activeMinuteCastAddress;
		public string ActiveMinuteCastAddress
		{
			get { return _activeMinuteCastAddress; }
			set
			{
				if (_activeMinuteCastAddress == value) return;

				_activeMinuteCastAddress = value;
				RaisePropertyChanged(() => ActiveMinuteCastAddress);
			}
		}

		private string _minuteCastSummary;
		public string MinuteCastSummary
		{
			get { return _minuteCastSummary; }
			set
			{
				if (_minuteCastSummary == value) return;

				_minuteCastSummary = value;
				RaisePropertyChanged(() => MinuteCastSummary);
			}
		}

		private string _minuteCastPhrase;

		public string MinuteCastPhrase
		{
			get { return _minuteCastPhrase; }
			set
			{
				if (_minuteCastPhrase == value) return;

				_minuteCastPhrase = value;
				RaisePropertyChanged(() => MinuteCastPhrase);
			}
		}

		private ObservableCollection<MinuteCastIntervalModel> _minuteCastIntervals;
		public ObservableCollection<MinuteCastIntervalModel> MinuteCastIntervals
		{
			get { return _minuteCastIntervals; }
			set
			{
				if (_minuteCastIntervals == value)
				{
					return;
				}

				_minuteCastIntervals = value;
				RaisePropertyChanged(() => MinuteCastIntervals);
			}
		}

		private ObservableCollection<MinuteCastIntervalModel> _minuteCastIntervalsMagnified;
		public ObservableCollection<MinuteCastIntervalModel> MinuteCastIntervalsMagnified
		{
			get { return _minuteCastIntervalsMagnified; }
			set
			{
				// No equality check here, which GetMinuteCast relies on: it assigns the
				// already-filled backing field back through this setter so that exactly one
				// notification fires.
				_minuteCastIntervalsMagnified = value;
				RaisePropertyChanged(() => MinuteCastIntervalsMagnified);
			}
		}

		private string _minuteCastIntervalFirstQuarterLabel;
		public string MinuteCastIntervalFirstQuarterLabel
		{
			get { return _minuteCastIntervalFirstQuarterLabel; }
			set
			{
				if (_minuteCastIntervalFirstQuarterLabel == value) return;

				_minuteCastIntervalFirstQuarterLabel = value;
				RaisePropertyChanged(() => MinuteCastIntervalFirstQuarterLabel);
			}
		}

		private string _minuteCastIntervalSecondQuarterLabel;
		public string MinuteCastIntervalSecondQuarterLabel
		{
			get { return _minuteCastIntervalSecondQuarterLabel; }
			set
			{
				if (_minuteCastIntervalSecondQuarterLabel == value) return;

				_minuteCastIntervalSecondQuarterLabel = value;
				RaisePropertyChanged(() => MinuteCastIntervalSecondQuarterLabel);
			}
		}

		private string _minuteCastIntervalThirdQuarterLabel;
		public string MinuteCastIntervalThirdQuarterLabel
		{
			get { return _minuteCastIntervalThirdQuarterLabel; }
			set
			{
				if (_minuteCastIntervalThirdQuarterLabel == value) return;

				_minuteCastIntervalThirdQuarterLabel = value;
				RaisePropertyChanged(() => MinuteCastIntervalThirdQuarterLabel);
			}
		}

		private string _activeMinuteCastSummary;
		public string ActiveMinuteCastSummary
		{
			get { return _activeMinuteCastSummary; }
			set
			{
				if (_activeMinuteCastSummary == value) return;

				_activeMinuteCastSummary = value;
				RaisePropertyChanged(() => ActiveMinuteCastSummary);
			}
		}

		private string _activeMinuteCastSummaryIcon;
		public string ActiveMinuteCastSummaryIcon
		{
			get { return _activeMinuteCastSummaryIcon; }
			set
			{
				if (_activeMinuteCastSummaryIcon == value) return;

				_activeMinuteCastSummaryIcon = value;
				RaisePropertyChanged(() => ActiveMinuteCastSummaryIcon);
			}
		}

		private bool _isMinuteCastIconVisible;
		public bool IsMinuteCastIconVisible
		{
			get { return _isMinuteCastIconVisible; }
			set
			{
				if (_isMinuteCastIconVisible == value) return;

				_isMinuteCastIconVisible = value;
				RaisePropertyChanged(() => IsMinuteCastIconVisible);
			}
		}

		private double _activeMinuteCastAngle;
		public double ActiveMinuteCastAngle
		{
			get { return _activeMinuteCastAngle; }
			set
			{
				if (_activeMinuteCastAngle == value) return;

				_activeMinuteCastAngle = value;
				RaisePropertyChanged(() => ActiveMinuteCastAngle);
			}
		}

		private HalfDayForecastModel _activeHalfDayForecast;
		public HalfDayForecastModel ActiveHalfDayForecast
		{
			get { return _activeHalfDayForecast; }
			set
			{
				if (_activeHalfDayForecast == value)
				{
					return;
				}

				_activeHalfDayForecast = value;
				RaisePropertyChanged(() => ActiveHalfDayForecast);
			}
		}

		private string _locationForecastSummary;
		public string LocationForecastSummary
		{
			get { return _locationForecastSummary; }
			set
			{
				if (_locationForecastSummary == value) return;

				_locationForecastSummary = value;
				RaisePropertyChanged(() => LocationForecastSummary);
			}
		}

		private int _locationForecastSummarySeverity;
		public int LocationForecastSummarySeverity
		{
			get { return _locationForecastSummarySeverity; }
			set
			{
				if (_locationForecastSummarySeverity == value) return;

				_locationForecastSummarySeverity = value;
				RaisePropertyChanged(() => LocationForecastSummarySeverity);
			}
		}

		private ForecastModel _activeForecast;
		public ForecastModel ActiveForecast
		{
			get { return _activeForecast; }
			set
			{
				if (_activeForecast == value)
				{
					return;
				}

				_activeForecast = value;
				RaisePropertyChanged(() => ActiveForecast);
			}
		}

		private HourlyModel _activeHourly;
		public HourlyModel ActiveHourly
		{
			get { return _activeHourly; }
			set
			{
				if (_activeHourly == value) return;

				_activeHourly = value;
				RaisePropertyChanged(() => ActiveHourly);
			}
		}

		private int _activeHalfDayForecastIndex;
		public int ActiveHalfDayForecastIndex
		{
			get
			{
				return _activeHalfDayForecastIndex;
			}
			set
			{
				if (_activeHalfDayForecastIndex == value)
					return;

				_activeHalfDayForecastIndex = value;
				RaisePropertyChanged(() => ActiveHalfDayForecastIndex);
				// The index notification is raised before the entry is copied. HalfDayForecasts
				// must already be filled and the index must be within 0 to 49 after GetForecasts,
				// otherwise the indexer throws.
				ActiveHalfDayForecast = HalfDayForecasts[_activeHalfDayForecastIndex];
			}
		}

		private int _activeForecastIndex;
		public int ActiveForecastIndex
		{
			get { return _activeForecastIndex; }
			set
			{
				if (_activeForecastIndex == value)
					return;

				_activeForecastIndex = value;
				// Unlike the half-day and hourly index setters, this one does not update
				// ActiveForecast, so callers set that themselves, as GetForecasts does.
				RaisePropertyChanged(() => ActiveForecastIndex);
			}
		}

		private string _activeForecastPaging;
		public string ActiveForecastPaging
		{
			get { return _activeForecastPaging; }
			set
			{
				if (_activeForecastPaging == value) return;
				_activeForecastPaging = value;

				RaisePropertyChanged(() => ActiveForecastPaging);
			}
		}

		private bool _isNextForecastPageAvailable;
		public bool IsNextForecastPageAvailable
		{
			get { return _isNextForecastPageAvailable; }
			set
			{
				if (_isNextForecastPageAvailable == value) return;
				_isNextForecastPageAvailable = value;

				RaisePropertyChanged(() => IsNextForecastPageAvailable);
			}
		}

		private bool _isPreviousForecastPageAvailable;
		public bool IsPreviousForecastPageAvailable
		{
			get { return _isPreviousForecastPageAvailable; }
			set
			{
				if (_isPreviousForecastPageAvailable == value) return;
				_isPreviousForecastPageAvailable = value;

				RaisePropertyChanged(() => IsPreviousForecastPageAvailable);
			}
		}

		private int _activeHourlyIndex;
		public int ActiveHourlyIndex
		{
			get
			{
				return _activeHourlyIndex;
			}
			set
			{
				if (_activeHourlyIndex == value)
					return;

				_activeHourlyIndex = value;
				RaisePropertyChanged(() => ActiveHourlyIndex);
				// Copies the chosen hour into ActiveHourly; Hourly must be populated and the index
				// must be within 0 to 71, or the indexer throws.
				ActiveHourly = Hourly[_activeHourlyIndex];
			}
		}

		private string _activeHourlyPaging;
		public string ActiveHourlyPaging
		{
			get { return _activeHourlyPaging; }
			set
			{
				if (_activeHourlyPaging == value) return;
				_activeHourlyPaging = value;

				RaisePropertyChanged(() => ActiveHourlyPaging);
			}
		}

		private int _activeWeatherCode;
		public int ActiveWeatherCode
		{
			get { return _activeWeatherCode; }
			set
			{
				if (_activeWeatherCode == value) return;
				_activeWeatherCode = value;

				RaisePropertyChanged(() => ActiveWeatherCode);
			}
		}

		private bool _isLoading;
		public bool IsLoading
		{
			get { return _isLoading; }
			set
			{
				if (_isLoading == value)
				{
					return;
				}

				_isLoading = value;
				RaisePropertyChanged(() => IsLoading);
			}
		}

		public MainViewModelDesign()
		{
			// Design data is built at construction, so every property is filled as soon as the
			// instance exists.
			Initialize();
		}

		public sealed override void Initialize()
		{
			// ActiveLocation must be set before the loaders run, because GetWeatherDataAsync reads
			// its LocationId.
			ActiveLocation = new LocationModel
			{
				DisplayName = "State College",
				Nickname = "my home town - a nice island",
				FullName = "State College, PA",
				HasMinuteCast = true
			};

			HasMinuteCast = true;

			// Both fields are set to -1 directly, without notification. The loaders later assign 0
			// through the setters, and this makes that count as a change; with the default 0 the
			// setters' early return would skip it.
			_activeForecastIndex = -1;
			_activeHourlyIndex = -1;

			// Runs synchronously, and when it returns both ActiveForecastIndex and
			// ActiveHourlyIndex are 0.
			GetWeatherDataAsync(ActiveLocation.LocationId);

			// Code 1 maps to icon index 0.
			ActiveWeatherCode = GetWeatherConditionFromWeatherCode(1);
			// Built after the loaders have run, so with both indices at 0 this gives "0/25" and
			// the next line gives "0/72".
			ActiveForecastPaging = _activeForecastIndex + "/" + NumberOfDaysForecast;
			ActiveHourlyPaging = _activeHourlyIndex + "/" + NumberOfHoursForecast;
			IsDmaCobranded = true;
			DmaCobranding = new DmaEntry
			{
				MobileLogo = "http://images.example/branding-partners/partner-logo-30x30.png"
			};

			IsAttributed = false;
			IsPartnership = true;

			// Ten entries named "Geo Location 0" through "Geo Location 9" are collected locally
			// and assigned once, so GeoLocations raises a single notification.
			var items = new ObservableCollection<GeoLocationModel>();
			for (int i = 0; i < 10; i++)
			{
				var geoLocation = new GeoLocationModel
				{
					Name = "Geo Location " + i
				};

				items.Add(geoLocation);
			}

			GeoLocations = items;
		}

		public void InitializeCommands()
		{
		}

		public void InitializeMessenger()
		{
		}

		private void GetWeatherDataAsync(string locationId)
		{
			// Calls the four loaders one after another on the current thread; GetForecasts and
			// GetHourly receive the id but their bodies never read it.
			GetCurrentConditions();
			GetForecasts(locationId);
			GetHourly(locationId);
			GetMinuteCast();
		}

		public void GetCurrentConditions()
		{
			// The update time records the moment of construction, formatted like "at 3:05 PM".
			CurrentConditions = new CurrentConditionsModel()
			{
				ShortPhrase = "Partly Sunny",
				Temperature = "75°",
				TemperatureUnit = "F",
				RealFeelTemperature = "80°",
				RealFeelTemperatureUnit = "F",
				WindDirection = "SSW",
				WindSpeed = "25",
				WindSpeedUnit = "MPH",
				GustSpeed = "40",
				GustSpeedUnit = "MPH",
				Humidity = "80",
				Pressure = "33.21",
				PressureUnit = "IN",
				PressureTendency = "Rising",
				Visibility = "10",
				VisibilityUnit = "mi",
				CloudCover = "35",
				UV = "Very High",
				WeatherCode = 1,
				UpdateTime = "at " + DateTime.Now.ToString("h:mm tt"),
			};			
		}

		public bool GetForecasts(string locationId)
		{
			// Fresh collections are assigned first, so the entries below go into new lists;
			// DailyForecasts is replaced again at the end with the summary list.
			HalfDayForecasts = new ObservableCollection<HalfDayForecastModel>();
			DailyForecasts = new ObservableCollection<ForecastModel>();

			// Random.Next upper bounds are exclusive, so temperatures fall in 50 to 99, wind and
			// gust speeds in 5 to 99, and weather codes in 1 to 39.
			var random = new Random();

			for (int i = 0; i < NumberOfDaysForecast; i++)
			{
				// The day entry lands at even index 2i. Only day entries carry nonzero rain, ice,
				// snow and thunderstorm amounts, a UV value and an alarm list.
				var forecast = new HalfDayForecastModel()
				{
					Date = DateTime.Now,
					ForecastType = HalfDayForecastType.Day,
					ShortDate = DateTime.Now.ToString("ddd. M/d"),
					LongDate = DateTime.Now.ToString("dddd, MMMM d"),
					ShortPhrase = "Fog in the a.m.; mostly sunny",
					PredictedHi = random.Next(50, 100),
					PredictedHiUnit = "F",
					PredictedLow = random.Next(50, 100),
					PredictedLowUnit = "F",		
					PredictedRealFeelLow = random.Next(50,100),
					PredictedRealFeelLowUnit = "F",		
					PredictedRealFeelHi = random.Next(50,100),
					PredictedRealFeelHiUnit = "F",
					WeatherCode = random.Next(1,40),
					WindDirection = "XXX",
					WindSpeed = random.Next(5,100),
					WindSpeedUnit = "mph",
					GustSpeed = random.Next(5,100),
					GustSpeedUnit = "mph",
					ProbabilityOfPrecipitation = "75%",
					ProbabilityOfPrecipitationSub = "(Rain: 75% Snow: 75%)",
					PrecipationAmountRain = 0.33,
					PrecipationAmountRainUnits = "in",
					PrecipationAmountIce = 0.1,
					PrecipationAmountIceUnits = "in",
					PrecipationAmountSnow = 0.2,
					PrecipationAmountSnowUnits = "in",
					PrecipationAmountThunderstorms = 40,
					Sunrise = DateTime.Now.ToString("h:mm tt"),
					Sunset = DateTime.Now.ToString("h:mm tt"),
					UV = "Moderate",
					IsAttributed = false,
					Alarms = new List<WeatherAlarmType> { WeatherAlarmType.HardFreeze },
					HasWeatherAlarm = true
				};
				HalfDayForecasts.Add(forecast);
				// The night entry lands at odd index 2i+1 with zero precipitation amounts; the
				// summary loop below pairs it with the day entry just before it.
				var forecast2 = new HalfDayForecastModel()
				{
					Date = DateTime.Now,
					ForecastType = HalfDayForecastType.Night,
					ShortDate = DateTime.Now.ToString("ddd. M/d"),
					LongDate = DateTime.Now.ToString("dddd, MMMM d"),
					ShortPhrase = "Fog in the a.m.; mostly sunny",
					PredictedHi = random.Next(50, 100),
					PredictedHiUnit = "F",
					PredictedLow = random.Next(50, 100),
					PredictedLowUnit = "F",
					PredictedRealFeelLow = random.Next(50,100),
					PredictedRealFeelLowUnit = "F",		
					PredictedRealFeelHi = random.Next(50,100),
					PredictedRealFeelHiUnit = "F",		
					WeatherCode = random.Next(1,40),
					WindDirection = "XXX",
					WindSpeed = random.Next(5,100),
					WindSpeedUnit = "mph",
					GustSpeed = random.Next(5,100),
					GustSpeedUnit = "mph",
					ProbabilityOfPrecipitation = "75%",
					ProbabilityOfPrecipitationSub = "(Rain: 75% Snow: 75%)",
					PrecipationAmountRain = 0.0,
					PrecipationAmountRainUnits = "in",
					PrecipationAmountIce = 0.0,
					PrecipationAmountIceUnits = "in",
					PrecipationAmountSnow = 0.0,
					PrecipationAmountSnowUnits = "in",
					PrecipationAmountThunderstorms = 0,
					Sunrise = DateTime.Now.ToString("h:mm tt"),
					Sunset = DateTime.Now.ToString("h:mm tt"),					
					IsAttributed = false,
					HasWeatherAlarm = true
				};
				HalfDayForecasts.Add(forecast2);
			}

			// Selects index 0, the first day entry.
			ActiveHalfDayForecast = HalfDayForecasts[0];
			LocationForecastSummary = @"Lorem ipsum dolor sit amet, consectetur adipiscing elit. Etiam rhoncus ullamcorper quam, quis gravida nisi. Sed aliquet at quam eu rhoncus. Nullam lorem felis, aliquet vitae leo vitae, pharetra ornare dui.";
			LocationForecastSummarySeverity = 6;

			var summaryForecasts = new ObservableCollection<ForecastModel>();
			// Walks the 50 half-day entries in pairs to make 25 ForecastModel items: i is a day
			// entry and i+1 its night entry, so i=4 pairs indices 4 and 5 into the third daily
			// item.
			for (int i = 0; i < 50; i += 2)
			{
				// High and daytime fields come from the day entry, low and night fields from the
				// night entry. For example, a high of 82 and a low of 61 give PredictedTemps
				// "82/61", PredictedHi "82°" and PredictedLow "61°".
				var summaryForecast = new ForecastModel()
				{
					Date = HalfDayForecasts[i].Date,					
					ShortDate = HalfDayForecasts[i].Date.ToString("M/d"),
					ShortDateQualifier = HalfDayForecasts[i].Date.DayOfWeek.ToString().ToUpper(),

					PredictedHi = HalfDayForecasts[i].PredictedHi + "°",
					PredictedLow = HalfDayForecasts[i + 1].PredictedLow + "°",					
					PredictedTempsUnit = HalfDayForecasts[i].PredictedHiUnit,
					PredictedTemps = HalfDayForecasts[i].PredictedHi + "/" + HalfDayForecasts[i + 1].PredictedLow,

					PredictedRealFeelHi = HalfDayForecasts[i].PredictedRealFeelHi + "°",
					PredictedRealFeelLow = HalfDayForecasts[i + 1].PredictedRealFeelLow + "°",

					ShortPhraseDay = HalfDayForecasts[i].ShortPhrase,
					ShortPhraseNight = HalfDayForecasts[i + 1].ShortPhrase,

					WeatherCode = HalfDayForecasts[i].WeatherCode,
					WeatherCodeDay = HalfDayForecasts[i].WeatherCode,
					WeatherCodeNight = HalfDayForecasts[i + 1].WeatherCode,
					MoonPhase = HalfDayForecasts[i + 1].MoonPhase,
					HasWeatherAlarms = HalfDayForecasts[i].HasWeatherAlarm || HalfDayForecasts[i + 1].HasWeatherAlarm,
					HasWeatherAlarmRain = true,

					PrecipitationIceDay = HalfDayForecasts[i].PrecipationAmountIce + " " + HalfDayForecasts[i].PrecipationAmountIceUnits,
					PrecipitationIceNight = HalfDayForecasts[i + 1].PrecipationAmountIce + " " + HalfDayForecasts[i].PrecipationAmountIceUnits,
					PrecipitationRainDay = HalfDayForecasts[i].PrecipationAmountRain + " " + HalfDayForecasts[i].PrecipationAmountRainUnits,
					PrecipitationRainNight = HalfDayForecasts[i + 1].PrecipationAmountRain + " " + HalfDayForecasts[i].PrecipationAmountRainUnits,
					PrecipitationSnowDay = HalfDayForecasts[i].PrecipationAmountSnow + " " + HalfDayForecasts[i].PrecipationAmountSnowUnits,
					PrecipitationSnowNight = HalfDayForecasts[i + 1].PrecipationAmountSnow + " " + HalfDayForecasts[i].PrecipationAmountSnowUnits,

					WindSpeedDay = HalfDayForecasts[i].WindSpeed + " " + HalfDayForecasts[i].WindSpeedUnit,
					WindSpeedNight = HalfDayForecasts[i + 1].WindSpeed + " " + HalfDayForecasts[i].WindSpeedUnit,

					GustSpeedDay = HalfDayForecasts[i].GustSpeed + " " + HalfDayForecasts[i].GustSpeedUnit,
					GustSpeedNight = HalfDayForecasts[i+1].GustSpeed + " " + HalfDayForecasts[i].GustSpeedUnit,
					ThunderstormProbabilityDay = HalfDayForecasts[i].PrecipationAmountThunderstorms + "%",
					ThunderstormProbabilityNight = HalfDayForecasts[i + 1].PrecipationAmountThunderstorms + "%"
				};
				summaryForecasts.Add(summaryForecast);
			}
			// Replacing the collection raises one notification rather than one per added item.
			DailyForecasts = summaryForecasts;
			// Moves the index from -1 to 0, so the setter raises its notification; the next line
			// sets ActiveForecast because that setter does not.
			ActiveForecastIndex = 0;
			ActiveForecast = DailyForecasts[0];
			return true;
		}

		public bool GetHourly(string locationId)
		{
			var random = new Random();
			// The backing field is filled first and Hourly's change is raised once at the end,
			// instead of one notification per added hour.
			_hourly = new ObservableCollection<HourlyModel>();
			for (int i = 0; i < NumberOfHoursForecast; i++)
			{
				var model = new HourlyModel
				{
					Date = DateTime.Now,
					DewPoint = random.Next(0,100).ToString(CultureInfo.InvariantCulture),
					GustSpeed = random.Next(10,100).ToString(CultureInfo.InvariantCulture),
					GustSpeedUnit = "mph",
					Humidity = random.Next(0,100).ToString(CultureInfo.InvariantCulture),
					PrecipationAmountIce = random.NextDouble().ToString("0.##"),
					PrecipationAmountRain = random.NextDouble().ToString("0.##"),
					PrecipationAmountRainUnits = "in.",
					PrecipationAmountSnow = random.NextDouble().ToString("0.##"),
					PrecipationAmountSnowUnits = "in.",
					PrecipationAmountThunderstorms = random.Next(10,100) + "%",
					PredictedRealFeel = random.Next(50,100).ToString(CultureInfo.InvariantCulture),
					PredictedRealFeelUnit = "F",
					PredictedTemperature = random.Next(50,100).ToString(CultureInfo.InvariantCulture),
					PredictedTemperatureUnit = "F",
					ProbabilityOfPrecipation = random.Next(50,100).ToString(CultureInfo.InvariantCulture),
					ShortPhrase = "Fog in the a.m.; mostly sunny",
					ShortTime = DateTime.Now.ToString("h tt"),
					ShortTimeQualifier = "Today",
					WeatherCode = random.Next(1,40),
					WindDirection = "XXX",
					WindSpeed = random.Next(10,20).ToString(CultureInfo.InvariantCulture),
					WindSpeedUnit = "mph",
					HasWeatherAlarm = true,
					Alarms = new List<WeatherAlarmType> { WeatherAlarmType.HardFreeze },
				};

				_hourly.Add(model);
			}

			// Today's date at midnight, used as the reference day for the TODAY and TOMORROW
			// labels.
			var dayAndHalfBefore = DateTime.Now.Date;
			// A second pass turns the raw numbers into display strings. Running it twice would
			// append units again, e.g. "40 mph mph".
			foreach (var hour in _hourly)			
			{
				// Every Date was taken from DateTime.Now, so unless construction crosses midnight
				// each entry gets "TODAY", replacing the "Today" set in the initializer.
				if (hour.Date.Date == dayAndHalfBefore)
				{
					hour.ShortTimeQualifier = "TODAY";
				}
				else if (hour.Date.Date == dayAndHalfBefore.AddDays(1))
				{
					hour.ShortTimeQualifier = "TOMORROW";
				}
				else
				{
					// Other dates get weekday and hour in upper case, e.g. "FRIDAY 3 PM" under an
					// English culture.
					hour.ShortTimeQualifier = hour.Date.ToString("dddd h tt").ToUpper();
				}
				// A temperature of "75" becomes "75°"; humidity "80" becomes "80%" two lines down.
				hour.PredictedTemperature += "°";
				hour.PredictedRealFeel += "°";
				hour.Humidity += "%";
				// A gust value of "40" with unit "mph" becomes "40 mph"; wind speed is joined the
				// same way.
				hour.GustSpeed = hour.GustSpeed + " " + hour.GustSpeedUnit;
				hour.WindSpeed = hour.WindSpeed + " " + hour.WindSpeedUnit;

				hour.PrecipationAmountIce = hour.PrecipationAmountIce + " " + hour.PrecipationAmountIceUnits;
				hour.PrecipationAmountRain = hour.PrecipationAmountRain + " " + hour.PrecipationAmountRainUnits;
				hour.PrecipationAmountSnow = hour.PrecipationAmountSnow + " " + hour.PrecipationAmountSnowUnits;
			}
			// One notification for the whole list, since it was built through the backing field.
			RaisePropertyChanged(() => Hourly);
			// ActiveHourly is set directly. The index assignment then moves from -1 to 0, raises
			// its own notification and assigns Hourly[0] again, which the ActiveHourly setter
			// ignores as unchanged.
			ActiveHourly = Hourly[0];
			ActiveHourlyIndex = 0;
			return true;
		}

		public void GetMinuteCast()
		{
			ActiveMinuteCastAddress = "100 Example Street, Springfield, 00000";
			MinuteCastPhrase = "Ausencia de precipitaciones durante 120 min";
			// Summary and phrase hold the same text.
			MinuteCastSummary = MinuteCastPhrase;
			// Filled through the backing field and announced once after the loop.
			_minuteCastIntervals = new ObservableCollection<MinuteCastIntervalModel>();
			var random = new Random();
			// All 120 intervals share one phrase and one icon, and each takes its DisplayTime from
			// the clock at that iteration.
			for (int i = 0; i < 120; i++)
			{
				var currentTime = DateTime.Now;
				// Next(0x1000000) gives 0 to 0xFFFFFF, formatted as six hex digits, so 255 becomes
				// "#0000FF". Red, Green and Blue are separate draws in 0 to 254 and have no tie to
				// Color.
				var minuteCastInterval = new MinuteCastIntervalModel()
				{
					ShortPhrase = "Ausencia de precipitaciones",
					DisplayTime = currentTime.ToShortTimeString(),
					Color = String.Format("#{0:X6}", random.Next(0x1000000)),
					Red = random.Next(255),
					Green = random.Next(255),
					Blue = random.Next(255),
					Icon = "/Assets/MinuteCast/rain_.png"
				};

				_minuteCastIntervals.Add(minuteCastInterval);
			}
			RaisePropertyChanged(() => MinuteCastIntervals);

			// The magnified list holds the same objects as the first five intervals, not copies,
			// so a change to one shows in both lists.
			_minuteCastIntervalsMagnified = new ObservableCollection<MinuteCastIntervalModel>();
			for (int i = 0; i < 5; i++)
			{
				_minuteCastIntervalsMagnified.Add(MinuteCastIntervals[i]);
			}
			// Assigns the field to itself; the notification fires only because this setter has no
			// equality check.
			MinuteCastIntervalsMagnified = _minuteCastIntervalsMagnified;
			// Integer division of the interval count: with 120 intervals the three labels are
			// "30", "60" and "90".
			MinuteCastIntervalFirstQuarterLabel = (MinuteCastIntervals.Count / 4).ToString(CultureInfo.InvariantCulture);
			MinuteCastIntervalSecondQuarterLabel = (2 * MinuteCastIntervals.Count / 4).ToString(CultureInfo.InvariantCulture);
			MinuteCastIntervalThirdQuarterLabel = (3 * MinuteCastIntervals.Count / 4).ToString(CultureInfo.InvariantCulture);
			// Made from the first interval's phrase followed by its display time.
			ActiveMinuteCastSummary = MinuteCastIntervals[0].ShortPhrase + " " +
									  MinuteCastIntervals[0].DisplayTime;
			ActiveMinuteCastSummaryIcon = MinuteCastIntervals[0].Icon;
			IsMinuteCastIconVisible = false;
			ActiveMinuteCastAngle = 30;
		}

		private string GetMinuteCastIcon(MinuteCastIntervalModel interval)
		{
			// A null or empty precipitation type returns "" before the threshold is read.
			if (string.IsNullOrEmpty(interval.PrecipitationType)) return "";
			// The path is prefix, threshold suffix and ".png"; e.g. "Snow" with "moderate" gives
			// "/Assets/MinuteCast/snow_medium.png".
			string imageUrl = "/Assets/MinuteCast/";

			// Matching is case-insensitive through ToLower; an unlisted type adds no prefix.
			switch (interval.PrecipitationType.ToLower())
			{
				case "rain":
					imageUrl += "rain_";
					break;
				case "snow":
					imageUrl += "snow_";
					break;
				case "ice":
					imageUrl += "ice_";
					break;
				case "mix":
					imageUrl += "mix_";
					break;
			}

			switch (interval.Threshold.ToLower())
			{
				case "light":
					// Appending null adds nothing, so a light threshold yields a name like
					// "rain_.png".
					imageUrl += null;
					break;
				case "light-moderate":
					imageUrl += "low";
					break;
				case "moderate":
					imageUrl += "medium";
					break;
				case "heavy":
					imageUrl += "heavy";
					break;
			}

			return imageUrl + ".png";
		}
		/// <summary>
		/// Returns the icon index for a weather code through the switch below; e.g. 14 returns 5
		/// and 40 returns 4. Codes with no case, such as 9, 10, 27 or 28, fall to the default 0,
		/// the same index as code 1.
		/// </summary>
		private int GetWeatherConditionFromWeatherCode(int weatherCode)
		{
			/* Weather Code  	Mapped	Icon-Name
				1	           0        Sunny
				2,3	           18       Partly Sunny
				4,6,7,8        19       Cloudy

			5	               2        Haze
			11	               3        Fog
			12	               4        Showers
			13,14	           5        Mostly Cloudy W/Showers
			18                 8        Rain
			15,41,42           6        T-Storms
			16,17              7        Mostly Cloudy W/T-Storms
			
			19	               9        Flurries
			43	               10       Mostly Cloudy W/Flurries
			20,21              10       Partly Sunny W/Flurries
			22,23,44           11       Snow
			24,25              12       Ice
			26,29              13       Freezing Rain
			30                 14       Hot
			31                 15       Cold
			32                 16       Windy
			33                 17       Clear
			34,35,36           18       Mostly Clear
			37,38              19       Hazy

			39,40              4        Showers
			*/

			switch (weatherCode)
			{
				case 1:
					return 0;
				case 2:
				case 3:
					return 18;
				case 4:
				case 6:
				case 7:
				case 8:
					return 19;
				case 5:
					return 2;
				case 11:
					return 3;
				case 12:
					return 4;
				case 13:
				case 14:
					return 5;
				case 18:
					return 8;
				case 15:
				case 41:
				case 42:
					return 6;
				case 16:
				case 17:
					return 7;
				case 19:
					return 9;
				// Codes 43, 20 and 21 all map to index 10.
				case 43:
					return 10;
				case 20:
				case 21:
					return 10;
				case 22:
				case 23:
				case 44:
					return 11;
				case 24:
				case 25:
					return 12;
				case 26:
				case 29:
					return 13;
				case 30:
					return 14;
				case 31:
					return 15;
				case 32:
					return 16;
				case 33:
					return 17;
				// Codes 34 to 36 share index 18 with codes 2 and 3, and codes 37 and 38 share
				// index 19 with codes 4, 6, 7 and 8.
				case 34:
				case 35:
				case 36:
					return 18;
				case 37:
				case 38:
					return 19;
				case 39:
				case 40:
					return 4;
				default:
					return 0;
			}
		}
	}
}
