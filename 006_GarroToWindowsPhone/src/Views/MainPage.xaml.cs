/*
 * Drives the main weather page. It reads the main view model, turns the active weather condition
 * into a set of on/off animation flags, spawns particle elements, rotates a wind arrow, shows an
 * alert icon, and sends taps to other pages through the navigation service by route name. OnLoaded
 * is the entry point: it may leave for the EULA or add-location pages partway through, and only a
 * full pass starts the two timers. Every condition change runs the same chain:
 * SetWeatherConditionFlags, the off storyboard, StartAnimations, then the on storyboard. An ad
 * control is kept in step with the visible panorama section and refreshed every 30 seconds.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Threading;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Contracts.Views;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using GarroTo.Windows.Phone.ViewModels;
using GarroTo.Windows.Phone.WeatherControls;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace GarroTo.Windows.Phone.Views
{
    public partial class MainPage : PhoneApplicationPage, IMainView
    {
        /// <summary>
        /// Resolved from the IoC container in OnLoaded and null before that; several handlers check
        /// for null before using it.
        /// </summary>
        private MainViewModel _viewModel;
        /// <summary>
        /// Copied from the view model whenever the condition changes; SetWeatherConditionFlags and
        /// SetRainSnowParticleCount both switch on it.
        /// </summary>
        private WeatherConditionType _activeWeatherCondition;
        /// <summary>
        /// Static, so its value is shared by every MainPage instance. GoToCloudy, GoToMostlyClear
        /// and GoToMostlyCloudy read it to choose between the sun and clear-sky layers.
        /// </summary>
        private static bool _isNight;
        /// <summary>
        /// One-second timer that replays the condition animations once after load; its tick handler
        /// stops it.
        /// </summary>
        private readonly DispatcherTimer _animationTimer;
        /// <summary>
        /// Constant true and false, used by the GoTo methods as the values for the layers a
        /// condition turns on and off.
        /// </summary>
        private const bool CanBeGenerated = true;
        private const bool IsActive = false;
        /// <summary>
        /// Particle counts. SetRainSnowParticleCount overwrites them for each condition that spawns
        /// rain or snow, and the last value set persists between condition changes.
        /// </summary>
        private int _rainCount = 40;
        private int _snowCount = 40;
        /// <summary>
        /// Created afresh each time the attribution popup opens; its tick closes the popup after 7
        /// seconds.
        /// </summary>
        private DispatcherTimer _norronexPopupTimer;

        /// <summary>
        /// 30-second ad refresh timer; OnNavigatedFrom stops it and a full OnLoaded pass starts it.
        /// </summary>
        private readonly DispatcherTimer _adRefreshTimer;

        /// <summary>
        /// One flag per animation layer. Each GoTo method writes all sixteen, and StartAnimations
        /// turns each into an On or Off call on the DayNight, Cloud or Particle control.
        /// </summary>
        private bool _sunnyActive;
        private bool _partlyActive;
        private bool _mostlyActive;
        private bool _foggyActive;
        private bool _showersActive;
        private bool _stormCloudsActive;
        private bool _stormLightActive;
        private bool TShowersActive;
        private bool _rainActive;
        private bool _flurriesActive;
        private bool _snowActive;
        private bool _iciclesActive;
        private bool _hotActive;
        private bool _coldActive;
        private bool _windyActive;
        private bool _clearActive;

        /// <summary>
        /// Builds both timers but starts neither; OnLoaded starts them once the page has passed the
        /// EULA and location checks.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            _animationTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _animationTimer.Tick += AnimationTimer_Tick;
            _adRefreshTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(30) };
            _adRefreshTimer.Tick += AdRefreshTimer_Tick;

            // Adds Canvas to the toolkit's tiltable types, so Canvas-based tiles give tilt
            // feedback when touched.
            TiltEffect.TiltableItems.Add(typeof(Canvas));
        }

        /// <summary>
        /// Only defers to the base class; all page setup waits for the Loaded event.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // The ad refresh stops, and the view model's handler is removed, when the user leaves
            // the page. OnLoaded starts both again.
            _adRefreshTimer.Stop();
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            }
            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// Runs in stages, and each stage can stop the rest: EULA check, view model hookup,
        /// location check, then animations, wind arrow, alert icon, ad section and timers.
        /// Returning early on the EULA path or the missing-location path leaves both timers
        /// stopped, so there is no animation replay or ad refresh until a later Loaded gets
        /// through.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // If the container yields something other than SettingsViewModel, the cast gives null
            // and the EULA check is skipped entirely.
            var settingsViewModel = SimpleIoc.Default.GetInstance<ISettingsViewModel>() as SettingsViewModel;
            if (settingsViewModel != null)
            {
                if (!settingsViewModel.Settings.IsEulaAgreed)
                {
                    // Returns before the view model is resolved, so none of the later steps run on
                    // this pass.
                    NavigationService.Navigate(new Uri("/Views/Eula.xaml", UriKind.Relative));
                    return;
                }
            }

            // Cast to the concrete MainViewModel. If the registration is some other
            // IMainViewModel, _viewModel stays null and every later stage that checks it is
            // skipped.
            _viewModel = SimpleIoc.Default.GetInstance<IMainViewModel>() as MainViewModel;
            if (_viewModel != null)
            {
                // Initialize runs before the handler is attached, so property changes raised
                // during initialization do not reach OnViewModelPropertyChanged.
                _viewModel.Initialize();
                _viewModel.PropertyChanged += OnViewModelPropertyChanged;
            }

            if (_viewModel != null)
            {
                // Shows the active location as the selected entry in the saved-locations list; a
                // null ActiveLocation clears the selection.
                SavedLocationsListBox.SelectedItem = _viewModel.ActiveLocation;
            }

            // show location grid if they don't have a location yet
            if (_viewModel != null && _viewModel.ActiveLocation == null)
            {
                var x = SimpleIoc.Default.GetInstance<ILocationViewModel>();
                // While a location lookup is still running, the page neither prompts nor
                // navigates, and nothing else in OnLoaded runs on this pass.
                if (x.GetIsLocating())
                {
                    return;
                }
                // The dialog comes first, then navigation to AddLocation. The return that follows
                // keeps the animations and timers from starting.
                SimpleIoc.Default.GetInstance<IDialogService>().ShowMustHaveLocationDialog();
                SimpleIoc.Default.GetInstance<INavigationService>().Navigate("AddLocation");
                return;
            }

            // reset Minute Cast timer
            if (_viewModel != null)
            {
                _viewModel.SetMinuteCastRefreshTime(5);
            }

            // start initial conditions animation
            if (_viewModel != null)
            {
                // Night is read together with the condition, because several GoTo methods branch
                // on _isNight when setting the flags.
                _isNight = _viewModel.IsNight;
                _activeWeatherCondition = _viewModel.ActiveWeatherCondition;

                // The flags must be set before StartAnimations reads them. The off storyboard
                // begins before the layer switches and the on storyboard after them.
                SetWeatherConditionFlags();
                WeatherConditionsOffStoryboard.Begin();
                StartAnimations();

                WeatherConditionsOnStoryboard.Begin();

                // set the wind direction arrow
                SetWindDirectionArrow();

                // set alert flag
                ActiveAlertIcon.Visibility = _viewModel.IsAlertActive ? Visibility.Visible : Visibility.Collapsed;
            }

            // set the default UI section on the ad
            AdSpotControl.SetParameter("section", "current");

            // start the animation timer
            _animationTimer.Start();

            // start the ad refresh timer
            _adRefreshTimer.Start();
        }

        /// <summary>
        /// Reacts to two property names only and ignores all others. A condition change reruns the
        /// whole animation chain and updates the alert icon; a current-conditions change only
        /// re-aims the wind arrow.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ActiveWeatherCondition":
                    // _isNight is refreshed together with the condition, since the GoTo methods
                    // read both.
                    _isNight = _viewModel.IsNight;
                    _activeWeatherCondition = _viewModel.ActiveWeatherCondition;

                    SetWeatherConditionFlags();
                    WeatherConditionsOffStoryboard.Begin();
                    StartAnimations();
                    WeatherConditionsOnStoryboard.Begin();
                    ActiveAlertIcon.Visibility = _viewModel.IsAlertActive ? Visibility.Visible : Visibility.Collapsed;
                    break;

                case "CurrentConditions":
                    SetWindDirectionArrow();
                    break;
            }
        }

        /// <summary>
        /// Fires once, a second after OnLoaded starts the timer, because the first tick stops it.
        /// It replays the off storyboard, the layer switches and the on storyboard for the current
        /// flags without recomputing them.
        /// </summary>
        private void AnimationTimer_Tick(object sender, EventArgs e)
        {
            _animationTimer.Stop();
            WeatherConditionsOffStoryboard.Begin();
            StartAnimations();
            WeatherConditionsOnStoryboard.Begin();
        }

        /// <summary>
        /// Hands the tapped day to the view model and opens ForecastDetails, then clears the
        /// selection so that tapping the same day again raises SelectionChanged again.
        /// </summary>
        private void ForecstListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Deselecting (below, or when the items are replaced) raises the event with no item.
            if (e.AddedItems.Count == 0)
            {
                return;
            }
            // An item that is not a ForecastModel is ignored.
            var forecastModel = e.AddedItems[0] as ForecastModel;
            if (forecastModel == null)
            {
                return;
            }

            if (_viewModel == null)
            {
                return;
            }
            _viewModel.SetActiveForecast(forecastModel);
            SimpleIoc.Default.GetInstance<INavigationService>().Navigate("ForecastDetails");

            // Deselect the current item
            ForecstListBox.SelectedIndex = -1;
        }

        /// <summary>
        /// Same flow as the forecast list, for hourly items: set the active hourly entry, open
        /// HourlyDetails, then clear the selection. The empty AddedItems check covers the event
        /// raised by that clearing.
        /// </summary>
        private void ListBoxHourly_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
            {
                return;
            }
            var hourlyModel = e.AddedItems[0] as HourlyModel;
            if (hourlyModel == null)
            {
                return;
            }

            if (_viewModel == null)
            {
                return;
            }
            _viewModel.SetActiveHourly(hourlyModel);
            SimpleIoc.Default.GetInstance<INavigationService>().Navigate("HourlyDetails");

            // Deselect the current item
            ListBoxHourly.SelectedIndex = -1;
        }

        #region location handlers

        /// <summary>
        /// The tap handlers in this region only navigate, passing a route name to
        /// INavigationService.
        /// </summary>
        private void LifestyleGestureListener_OnTap(object sender, GestureEventArgs e)
        {
            SimpleIoc.Default.GetInstance<INavigationService>().Navigate("Lifestyles");
        }

        private void VideoGestureListener_OnTap(object sender, GestureEventArgs e)
        {
            SimpleIoc.Default.GetInstance<INavigationService>().Navigate("Videos");
        }

        private void SettingsGestureListener_OnTap(object sender, GestureEventArgs e)
        {
            SimpleIoc.Default.GetInstance<INavigationService>().Navigate("Settings");
        }

        private void LocationsGestureListener_OnTap(object sender, GestureEventArgs e)
        {
            SimpleIoc.Default.GetInstance<INavigationService>().Navigate("MyLocations");
        }

        private void MinuteCastGestureListener_OnTap(object sender, GestureEventArgs e)
        {
            SimpleIoc.Default.GetInstance<INavigationService>().Navigate("MinuteCast");
        }

        /// <summary>
        /// The map tile and its overlay both open Maps, so a tap on either layer leads to the same
        /// page.
        /// </summary>
        private void ActiveMapTile_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            SimpleIoc.Default.GetInstance<INavigationService>().Navigate("Maps");
        }

        private void ActiveMapTileOverlay_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            SimpleIoc.Default.GetInstance<INavigationService>().Navigate("Maps");
        }

        /// <summary>
        /// A tap or a completed drag on the saved-locations list both open MyLocations.
        /// </summary>
        private void SavedLocationsListBoxGestureListener_OnTap(object sender, GestureEventArgs e)
        {
            SimpleIoc.Default.GetInstance<INavigationService>().Navigate("MyLocations");
        }

        private void SavedLocationsListBoxGestureListener_OnDragCompleted(object sender, DragCompletedGestureEventArgs e)
        {
            SimpleIoc.Default.GetInstance<INavigationService>().Navigate("MyLocations");
        }

        /// <summary>
        /// Any tap or completed drag on the panorama hides the saved-locations list and brings back
        /// the animations and the location panels.
        /// </summary>
        private void PanoWeatherGestureListener_OnTap(object sender, GestureEventArgs e)
        {
            HideSavedLocationsListBox();
        }

        private void PanoWeatherGestureListener_OnDragCompleted(object sender, DragCompletedGestureEventArgs e)
        {
            HideSavedLocationsListBox();
        }

        private void ActiveLocationPanel_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            SimpleIoc.Default.GetInstance<INavigationService>().Navigate("MyLocations");
        }

        private void ActiveLocationCurrentConditionsPanel_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            SimpleIoc.Default.GetInstance<INavigationService>().Navigate("MyLocations");
        }

        /// <summary>
        /// Hands the picked location to the location view model's tapped command and hides the list
        /// only after that command has run. If the container gives something other than
        /// LocationViewModel, the command is null, or CanExecute refuses, the list stays open and
        /// nothing happens.
        /// </summary>
        private void SavedLocationsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems == null)
            {
                return;
            }
            if (e.AddedItems.Count == 0)
            {
                return;
            }
            var selectedItem = e.AddedItems[0];
            var myViewModel = SimpleIoc.Default.GetInstance<ILocationViewModel>() as LocationViewModel;
            if ( myViewModel != null &&
                 myViewModel.OnLocationTappedCommand != null &&
                 myViewModel.OnLocationTappedCommand.CanExecute(selectedItem) )
            {
                myViewModel.OnLocationTappedCommand.Execute(selectedItem);
                HideSavedLocationsListBox();
            }
        }

        #endregion

        /// <summary>
        /// The icon is visible only when IsAlertActive was true at the last full load or condition
        /// change.
        /// </summary>
        private void ActiveAlertIcon_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            SimpleIoc.Default.GetInstance<INavigationService>().Navigate("Alerts");
        }

        //MC 1.0
        private void MinuteCastPhrase_OnTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // isRainNear becomes true as soon as any interval shows an icon other than the
            // no-precipitation image; an empty interval list leaves it false.
            bool isRainNear = false;

            var minuteCastPhrase = _viewModel.MinuteCastSummary;

            var minuteCastIntervals = _viewModel.MinuteCastIntervals;

            // Example: with four intervals where the third has a rain icon, the loop stops at
            // index 2 with isRainNear true. If all four show no precipitation, it stays false.
            for (int i = 0; i < minuteCastIntervals.Count;i++ )
            {
                if (minuteCastIntervals[i].Icon != "/Assets/MinuteCast/no_precipitation.png")
                {
                    isRainNear = true;
                    break;
                }
            }

            // The tracking call runs before navigation, and the event type records whether rain
            // was found.
            SimpleIoc.Default.GetInstance<ITrackingService>().TrackPageEvent(
                "ClickEvent_",
                isRainNear ? TrackingEventType.ImpOneTouch : TrackingEventType.ImpOneTouchNoRain,
                ""
            );

            SimpleIoc.Default.GetInstance<INavigationService>().Navigate("MinuteCast");
        }

        //AB16.100 Partnership Popups

        private void NorronexBrandingImage_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // A tap toggles the attribution popup through ShowHideNorronexPopup.
            ShowHideNorronexPopup();
        }

        /// <summary>
        /// Opens the co-branding MobileUrl in the phone's browser. The string must be an absolute
        /// URI; a relative or malformed one makes the Uri constructor throw UriFormatException.
        /// </summary>
        private void DmaBrandingImage_OnTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (_viewModel == null)
            {
                return;
            }
            var dmaUri = _viewModel.DmaCobranding.MobileUrl;
            var webBrowserTask = new WebBrowserTask
            {
                Uri = new Uri(dmaUri, UriKind.Absolute)
            };
            webBrowserTask.Show();
        }

        private void NorronexAttributionPopup_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus goes through the same toggle as a tap.
            ShowHideNorronexPopup();
        }

        /// <summary>
        /// Keeps the ad targeted at the visible panorama item. It writes the section to the view
        /// model's 480x80 advert and to the control, and sets skymotion to 3 for the Now item and 1
        /// for every other listed item. Item names not listed leave both unchanged. RefreshAd is
        /// not called here; the next 30-second tick runs it.
        /// </summary>
        private void PanoWeather_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reads only the first added item and casts it directly to PanoramaItem.
            var addedItem = (PanoramaItem)e.AddedItems[0];

            switch (addedItem.Name)
            {
                case "NowPanoramaItem":
                    _viewModel.Advertisement480X80.Section = "current";
                    AdSpotControl.SetParameter("section", "current");
                    AdSpotControl.SetParameter("skymotion", "3");
                    break;
                case "ForecastPanoramaItem":
                    _viewModel.Advertisement480X80.Section = "daily";
                    AdSpotControl.SetParameter("section", "daily");
                    AdSpotControl.SetParameter("skymotion", "1");
                    break;
                case "HourlyPanoramaItem":
                    _viewModel.Advertisement480X80.Section = "hourly";
                    AdSpotControl.SetParameter("section", "hourly");
                    AdSpotControl.SetParameter("skymotion", "1");
                    break;
                case "MapsPanoramaItem":
                    _viewModel.Advertisement480X80.Section = "maps";
                    AdSpotControl.SetParameter("section", "maps");
                    AdSpotControl.SetParameter("skymotion", "1");
                    break;
                case "MorePanoramaItem":
                    _viewModel.Advertisement480X80.Section = "more";
                    AdSpotControl.SetParameter("section", "more");
                    AdSpotControl.SetParameter("skymotion", "1");
                    break;
            }
        }

        private void OnPopupTimerTick(object sender, EventArgs e)
        {
            // Ends the 7-second display started in ShowHideNorronexPopup.
            NorronexAttributionPopup.IsOpen = false;
            _norronexPopupTimer.Stop();
        }

        /*BEGIN AD SERVER*/

        private void AdRefreshTimer_Tick(object sender, EventArgs e)
        {
            // Stopping before the refresh and starting after it makes the next 30 seconds count
            // from this refresh.
            _adRefreshTimer.Stop();
            RefreshAd();
            _adRefreshTimer.Start();
        }

        private void AdSpotControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // When the ad control loads, this reads the panorama's current item and applies the
            // same section and skymotion mapping as PanoWeather_SelectionChanged, without touching
            // the view model's advert. It then refreshes immediately instead of waiting for the
            // timer.
            switch (((PanoramaItem)PanoWeather.SelectedItem).Name)
            {
                case "NowPanoramaItem":
                    AdSpotControl.SetParameter("section", "current");
                    AdSpotControl.SetParameter("skymotion", "3");
                    break;
                case "ForecastPanoramaItem":
                    AdSpotControl.SetParameter("section", "daily");
                    AdSpotControl.SetParameter("skymotion", "1");
                    break;
                case "HourlyPanoramaItem":
                    AdSpotControl.SetParameter("section", "hourly");
                    AdSpotControl.SetParameter("skymotion", "1");
                    break;
                case "MapsPanoramaItem":
                    AdSpotControl.SetParameter("section", "maps");
                    AdSpotControl.SetParameter("skymotion", "1");
                    break;
                case "MorePanoramaItem":
                    AdSpotControl.SetParameter("section", "more");
                    AdSpotControl.SetParameter("skymotion", "1");
                    break;
            }
            RefreshAd();
        }

        /*END AD SERVER*/

        #region weather conditions

        private void SetWeatherConditionFlags()
        {
            // Maps the condition to one GoTo method. A condition not listed here leaves the flags
            // and the particle container as they were, so StartAnimations replays the previous
            // state.
            switch (_activeWeatherCondition)
            {
                case WeatherConditionType.Sunny:
                    GoToSunny();
                    break;
                case WeatherConditionType.Cloudy:
                    GoToCloudy();
                    break;
                case WeatherConditionType.Hazy:
                    GoToHazy();
                    break;
                case WeatherConditionType.Fog:
                    GoToFog();
                    break;
                case WeatherConditionType.Showers:
                    GoToShowers();
                    break;
                case WeatherConditionType.PartlySunnyShowers:
                    GoToPartlySunnyShowers();
                    break;
                case WeatherConditionType.Thunderstorms:
                    GoToThunderstorms();
                    break;
                case WeatherConditionType.PartlyCloudyThunderstorms:
                    GoToPartlyCloudyThunderstorms();
                    break;
                case WeatherConditionType.Rain:
                    GoToRain();
                    break;
                case WeatherConditionType.Flurries:
                    GoToFlurries();
                    break;
                case WeatherConditionType.MostlyCloudyFlurries:
                    GoToMostlyCloudyFlurries();
                    break;
                case WeatherConditionType.Snow:
                    GoToSnow();
                    break;
                case WeatherConditionType.Ice:
                    GoToIce();
                    break;
                case WeatherConditionType.RainSnow:
                    GoToRainSnow();
                    break;
                case WeatherConditionType.Hot:
                    GoToHot();
                    break;
                case WeatherConditionType.Cold:
                    GoToCold();
                    break;
                case WeatherConditionType.Windy:
                    GoToWindy();
                    break;
                case WeatherConditionType.Clear:
                    GoToClear();
                    break;
                case WeatherConditionType.MostlyClear:
                    GoToMostlyClear();
                    break;
                case WeatherConditionType.MostlyCloudy:
                    GoToMostlyCloudy();
                    break;
            }
        }

        #region conditions

        /// <summary>
        /// Every GoTo method follows one pattern: clear old particles, write all sixteen flags
        /// (CanBeGenerated for the layers this condition shows, IsActive for the rest), then spawn
        /// any particles. Clearing first keeps particles from piling up across repeated condition
        /// changes. Sunny turns on only the sun layer.
        /// </summary>
        private void GoToSunny()
        {
            ClearParticulates();
            _sunnyActive = CanBeGenerated;
            _partlyActive = IsActive;
            _mostlyActive = IsActive;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = IsActive;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = IsActive;

        }

        /// <summary>
        /// Cloudy shows the mostly-cloud layer, plus the sun only by day. At night neither the sun
        /// nor the clear layer is on.
        /// </summary>
        private void GoToCloudy()
        {
            ClearParticulates();
            _sunnyActive = !_isNight;
            _partlyActive = IsActive;
            _mostlyActive = CanBeGenerated;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = IsActive;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = IsActive;
        }

        /// <summary>
        /// Hazy reuses the partly-cloud layer on its own and spawns nothing.
        /// </summary>
        private void GoToHazy()
        {
            ClearParticulates();
            _sunnyActive = IsActive;
            _partlyActive = CanBeGenerated;
            _mostlyActive = IsActive;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = IsActive;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = IsActive;
        }

        /// <summary>
        /// Fog shows only the fog layer and spawns nothing.
        /// </summary>
        private void GoToFog()
        {
            ClearParticulates();
            _sunnyActive = IsActive;
            _partlyActive = IsActive;
            _mostlyActive = IsActive;
            _foggyActive = CanBeGenerated;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = IsActive;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = IsActive;
        }

        /// <summary>
        /// Showers turns on the showers layer and spawns 10 rain particles, the count
        /// SetRainSnowParticleCount sets for this condition.
        /// </summary>
        private void GoToShowers()
        {
            ClearParticulates();
            _sunnyActive = IsActive;
            _partlyActive = IsActive;
            _mostlyActive = IsActive;
            _foggyActive = IsActive;
            _showersActive = CanBeGenerated;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = IsActive;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = IsActive;
            MakeItRain();
        }

        /// <summary>
        /// Partly sunny showers shows the sun and partly-cloud layers with no showers or rain
        /// layer; the rain comes only from the 10 spawned particles.
        /// </summary>
        private void GoToPartlySunnyShowers()
        {
            ClearParticulates();
            _sunnyActive = CanBeGenerated;
            _partlyActive = CanBeGenerated;
            _mostlyActive = IsActive;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = IsActive;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = IsActive;
            MakeItRain();
        }

        /// <summary>
        /// Thunderstorms turn on the storm clouds and storm light layers and spawn 30 rain
        /// particles.
        /// </summary>
        private void GoToThunderstorms()
        {
            ClearParticulates();
            _sunnyActive = IsActive;
            _partlyActive = IsActive;
            _mostlyActive = IsActive;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = CanBeGenerated;
            _stormLightActive = CanBeGenerated;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = IsActive;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = IsActive;
            MakeItRain();
        }

        /// <summary>
        /// Partly cloudy thunderstorms use the partly-cloud and TShowers layers instead of the
        /// storm clouds and light, plus 30 rain particles.
        /// </summary>
        private void GoToPartlyCloudyThunderstorms()
        {
            ClearParticulates();
            _sunnyActive = IsActive;
            _partlyActive = CanBeGenerated;
            _mostlyActive = IsActive;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = CanBeGenerated;
            _rainActive = IsActive;
            _flurriesActive = IsActive;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = IsActive;
            MakeItRain();
        }

        /// <summary>
        /// Rain turns on the rain layer and adds 30 particles.
        /// </summary>
        private void GoToRain()
        {
            ClearParticulates();
            _sunnyActive = IsActive;
            _partlyActive = IsActive;
            _mostlyActive = IsActive;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = CanBeGenerated;
            _flurriesActive = IsActive;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = IsActive;
            MakeItRain();
        }

        /// <summary>
        /// Flurries turns on the flurries layer and adds 10 snow particles.
        /// </summary>
        private void GoToFlurries()
        {
            ClearParticulates();
            _sunnyActive = IsActive;
            _partlyActive = IsActive;
            _mostlyActive = IsActive;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = CanBeGenerated;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = IsActive;
            MakeItSnow();
        }

        /// <summary>
        /// Mostly cloudy flurries adds the mostly-cloud layer to the flurries layer, with 10 snow
        /// particles.
        /// </summary>
        private void GoToMostlyCloudyFlurries()
        {
            ClearParticulates();
            _sunnyActive = IsActive;
            _partlyActive = IsActive;
            _mostlyActive = CanBeGenerated;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = CanBeGenerated;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = IsActive;
            MakeItSnow();
        }

        /// <summary>
        /// Snow turns on the snowing layer and adds 30 snow particles.
        /// </summary>
        private void GoToSnow()
        {
            ClearParticulates();
            _sunnyActive = IsActive;
            _partlyActive = IsActive;
            _mostlyActive = IsActive;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = IsActive;
            _snowActive = CanBeGenerated;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = IsActive;
            MakeItSnow();
        }

        /// <summary>
        /// Ice shows the icicles layer and spawns no particles.
        /// </summary>
        private void GoToIce()
        {
            ClearParticulates();
            _sunnyActive = IsActive;
            _partlyActive = IsActive;
            _mostlyActive = IsActive;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = IsActive;
            _snowActive = IsActive;
            _iciclesActive = CanBeGenerated;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = IsActive;
        }

        /// <summary>
        /// Rain and snow layers are both on. Snow particles are added before rain, and
        /// SetRainSnowParticleCount runs in each call and sets both counts to 30, so the container
        /// ends with 60 particles.
        /// </summary>
        private void GoToRainSnow()
        {
            ClearParticulates();
            _sunnyActive = IsActive;
            _partlyActive = IsActive;
            _mostlyActive = IsActive;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = CanBeGenerated;
            _flurriesActive = IsActive;
            _snowActive = CanBeGenerated;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = IsActive;
            MakeItSnow();
            MakeItRain();
        }

        /// <summary>
        /// Hot, Cold and Clear each turn on a single DayNight layer and spawn nothing.
        /// </summary>
        private void GoToHot()
        {
            ClearParticulates();
            _sunnyActive = IsActive;
            _partlyActive = IsActive;
            _mostlyActive = IsActive;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = IsActive;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = CanBeGenerated;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = IsActive;
        }

        private void GoToCold()
        {
            ClearParticulates();
            _sunnyActive = IsActive;
            _partlyActive = IsActive;
            _mostlyActive = IsActive;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = IsActive;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = CanBeGenerated;
            _windyActive = IsActive;
            _clearActive = IsActive;
        }

        /// <summary>
        /// Windy spawns a fixed 5 leaf particles through BlowLeaves, independent of the rain and
        /// snow counts.
        /// </summary>
        private void GoToWindy()
        {
            ClearParticulates();
            _sunnyActive = IsActive;
            _partlyActive = IsActive;
            _mostlyActive = IsActive;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = IsActive;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = CanBeGenerated;
            _clearActive = IsActive;
            BlowLeaves();
        }

        private void GoToClear()
        {
            ClearParticulates();
            _sunnyActive = IsActive;
            _partlyActive = IsActive;
            _mostlyActive = IsActive;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = IsActive;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = CanBeGenerated;
        }

        /// <summary>
        /// Mostly clear swaps the sun for the clear layer at night. With _isNight false, sunny is
        /// on and clear is off; with it true, the reverse. The partly-cloud layer is on either way.
        /// </summary>
        private void GoToMostlyClear()
        {
            ClearParticulates();
            _sunnyActive = !_isNight;
            _partlyActive = CanBeGenerated;
            _mostlyActive = IsActive;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = IsActive;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = _isNight;
        }

        /// <summary>
        /// Same day/night swap as GoToMostlyClear, with the mostly-cloud layer instead of the
        /// partly-cloud one.
        /// </summary>
        private void GoToMostlyCloudy()
        {
            ClearParticulates();
            _sunnyActive = !_isNight;
            _partlyActive = IsActive;
            _mostlyActive = CanBeGenerated;
            _foggyActive = IsActive;
            _showersActive = IsActive;
            _stormCloudsActive = IsActive;
            _stormLightActive = IsActive;
            TShowersActive = IsActive;
            _rainActive = IsActive;
            _flurriesActive = IsActive;
            _snowActive = IsActive;
            _iciclesActive = IsActive;
            _hotActive = IsActive;
            _coldActive = IsActive;
            _windyActive = IsActive;
            _clearActive = _isNight;
        }

        #endregion
        #endregion

        #region particulate methods
        private void ClearParticulates()
        {
            // Removes every child of the particle container, dropping all rain, snow and leaf
            // particles at once.
            ParticulateContainer.Children.Clear();
        }

        private void MakeItSnow()
        {
            // The count is refreshed from the active condition before the loop. Each particle gets
            // the same initial arguments and is switched to snow before it joins the container.
            SetRainSnowParticleCount();
            for (var i = 0; i < _snowCount; i++)
            {
                var particle = new Particulate();
                particle.SetInitialProperties(480, 140);
                particle.MakeItSnow();
                ParticulateContainer.Children.Add(particle);
            }
        }

        private void MakeItRain()
        {
            // Rain counterpart of MakeItSnow, sized by _rainCount.
            SetRainSnowParticleCount();
            for (var i = 0; i < _rainCount; i++)
            {
                var particle = new Particulate();
                particle.SetInitialProperties(480, 140);
                particle.MakeItRain();
                ParticulateContainer.Children.Add(particle);
            }
        }

        private void BlowLeaves()
        {
            for (var i = 0; i < 5; i++)
            {
                var particle = new Particulate();
                particle.SetInitialProperties(480, 140);
                particle.MakeItWindy();
                ParticulateContainer.Children.Add(particle);
            }
        }

        private void SetRainSnowParticleCount()
        {
            // Sets only the count or counts the active condition needs; the other count keeps its
            // previous value, and unlisted conditions change neither. Example: Thunderstorms sets
            // _rainCount to 30 and leaves _snowCount alone.
            switch (_activeWeatherCondition)
            {
                case WeatherConditionType.Showers:
                    _rainCount = 10;
                    break;
                case WeatherConditionType.PartlySunnyShowers:
                    _rainCount = 10;
                    break;
                case WeatherConditionType.Thunderstorms:
                    _rainCount = 30;
                    break;
                case WeatherConditionType.PartlyCloudyThunderstorms:
                    _rainCount = 30;
                    break;
                case WeatherConditionType.Rain:
                    _rainCount = 30;
                    break;
                case WeatherConditionType.Flurries:
                    _snowCount = 10;
                    break;
                case WeatherConditionType.MostlyCloudyFlurries:
                    _snowCount = 10;
                    break;
                case WeatherConditionType.Snow:
                    _snowCount = 30;
                    break;
                case WeatherConditionType.RainSnow:
                    _rainCount = 30;
                    _snowCount = 30;
                    break;
            }
        }

        #endregion particulate methods

        #region animation methods

        private void StartAnimations()
        {
            // Pushes every flag to its layer, on or off, on every call, so a layer left on by the
            // previous condition gets its Off call. The local constant lets true be a case label
            // beside false, so each switch covers both values.
            const bool isActive = true;

            switch (_sunnyActive)
            {
                case isActive:
                    DayNight.SunnyOn();
                    break;
                case false:
                    DayNight.SunnyOff();
                    break;
            }

            switch (_partlyActive)
            {
                case isActive:
                    Cloud.PartlyOn();
                    break;
                case false:
                    Cloud.PartlyOff();
                    break;
            }

            switch (_mostlyActive)
            {
                case isActive:
                    Cloud.MostlyOn();
                    break;
                case false:
                    Cloud.MostlyOff();
                    break;
            }

            switch (_foggyActive)
            {
                case isActive:
                    Cloud.FoggyOn();
                    break;
                case false:
                    Cloud.FoggyOff();
                    break;
            }

            switch (_showersActive)
            {
                case isActive:
                    Particle.ShowersOn();
                    break;
                case false:
                    Particle.ShowersOff();
                    break;
            }

            switch (_stormCloudsActive)
            {
                case isActive:
                    Cloud.TStormCloudsOn();
                    break;
                case false:
                    Cloud.TStormCloudsOff();
                    break;
            }

            switch (_stormLightActive)
            {
                case isActive:
                    Particle.TStormLightOn();
                    break;
                case false:
                    Particle.TStormLightOff();
                    break;
            }

            switch (TShowersActive)
            {
                case isActive:
                    Particle.TshowersOn();
                    break;
                case false:
                    Particle.TshowersOff();
                    break;
            }

            switch (_rainActive)
            {
                case isActive:
                    Particle.RainOn();
                    break;
                case false:
                    Particle.RainOff();
                    break;
            }

            switch (_flurriesActive)
            {
                case isActive:
                    Particle.FlurriesOn();
                    break;
                case false:
                    Particle.FlurriesOff();
                    break;
            }

            switch (_snowActive)
            {
                case isActive:
                    Particle.SnowingOn();
                    break;
                case false:
                    Particle.SnowingOff();
                    break;
            }

            switch (_iciclesActive)
            {
                case isActive:
                    Particle.IciclesOn();
                    break;
                case false:
                    Particle.IciclesOff();
                    break;
            }

            switch (_hotActive)
            {
                case isActive:
                    DayNight.HotOn();
                    break;
                case false:
                    DayNight.HotOff();
                    break;
            }

            switch (_coldActive)
            {
                case isActive:
                    DayNight.ColdOn();
                    break;
                case false:
                    DayNight.ColdOff();
                    break;
            }

            switch (_windyActive)
            {
                case isActive:
                    DayNight.WindyOn();
                    break;
                case false:
                    DayNight.WindyOff();
                    break;
            }

            switch (_clearActive)
            {
                case isActive:
                    DayNight.ClearOn();
                    break;
                case false:
                    DayNight.ClearOff();
                    break;
            }
        }

        private void SetWindDirectionArrow()
        {
            // Skips the arrow when there are no current conditions. Otherwise the direction code
            // is turned into degrees and a fresh storyboard rotates and shows the arrow, or hides
            // it when the code is CLM.
            if (_viewModel.CurrentConditions == null)
            {
                return;
            }

            var newDegree = GetDegreesFromDirection(_viewModel.CurrentConditions.WindDirection);
            var storyboard = CreateStoryboard(CurrentConditionsWindDirectionPath, newDegree, _viewModel.CurrentConditions.WindDirection);
            storyboard.Begin();
        }

        private static int GetDegreesFromDirection(string strDirection)
        {
            // Maps a compass code to the arrow's rotation. Zero sits at S, N is 180, and the
            // angles grow in compass order through E at 270 and back to S. Each pair such as SSO
            // and SSW shares a value. Any code not listed, including null, falls through to 0, the
            // same as S.
            switch (strDirection)
            {
                case "N":
                    return 180;
                case "NNE":
                    return 205;
                case "NE":
                    return 225;
                case "ENE":
                    return 250;
                case "E":
                    return 270;
                case "ESE":
                    return 295;
                case "SE":
                    return 315;
                case "SSE":
                    return 340;
                case "S":
                    return 00;
                case "SSO":
                case "SSW":
                    return 25;
                case "SO":
                case "SW":
                    return 45;
                case "OSO":
                case "WSW":
                    return 70;
                case "O":
                case "W":
                    return 90;
                case "NO":
                case "NW":
                    return 135;
                case "NNO":
                case "NNW":
                    return 160;
                case "ONO":
                case "WNW":
                    return 115;
            }

            return 0;
        }

        private static Storyboard CreateStoryboard(UIElement element, double to, string direction)
        {
            // Runs at double speed. No From is set on either animation, so each starts from the
            // element's current value.
            var sb = new Storyboard {Duration = new Duration(), SpeedRatio = 2};
            var rotation = new DoubleAnimation();
            var opacity = new DoubleAnimation();

            // For CLM only Opacity is animated, to 0. The arrow keeps its last rotation and is
            // hidden.
            if (direction == "CLM")
            {
                opacity.To = 0;
                Storyboard.SetTargetProperty(opacity, new PropertyPath("Opacity"));
                Storyboard.SetTarget(opacity, element);

                sb.Children.Add(opacity);
            }
            else
            {
                opacity.To = 1;
                // Negating the angle turns the arrow the other way. Example: E gives 270, so
                // RotationZ animates to -270. This path assumes the element's Projection is
                // already a PlaneProjection.
                rotation.To = -to;

                Storyboard.SetTargetProperty(rotation, new PropertyPath("(UIElement.Projection).(PlaneProjection.RotationZ)"));
                Storyboard.SetTargetProperty(opacity, new PropertyPath("Opacity"));

                Storyboard.SetTarget(rotation, element);
                Storyboard.SetTarget(opacity, element);

                sb.Children.Add(rotation);
                sb.Children.Add(opacity);
            }

            return sb;
        }
        #endregion wind arrow animation

        private void HideSavedLocationsListBox()
        {
            // Restores the normal panorama view: collapses the saved-locations panel and makes the
            // animation layer and both location panels visible.
            SavedLocationsPanel.Visibility = Visibility.Collapsed;
            WeatherAnimations.Visibility = Visibility.Visible;
            ActiveLocationPanel.Visibility = Visibility.Visible;
            ActiveLocationCurrentConditionsPanel.Visibility = Visibility.Visible;
        }

        private void ShowHideNorronexPopup()
        {
            // Toggles the attribution popup. Closing stops the current timer; opening creates a
            // new 7-second timer whose tick closes the popup, so an unattended popup disappears on
            // its own.
            if (NorronexAttributionPopup.IsOpen)
            {
                NorronexAttributionPopup.IsOpen = false;
                _norronexPopupTimer.Stop();
            }
            else
            {
                NorronexAttributionPopup.IsOpen = true;
                _norronexPopupTimer = new DispatcherTimer
                {
                    Interval = new TimeSpan(0, 0, 0, 7)
                };
                _norronexPopupTimer.Tick += OnPopupTimerTick;
                _norronexPopupTimer.Start();
            }
        }

        private void RefreshAd()
        {
            // The only place the ad control is asked to refresh; the timer tick and the control's
            // own load both come here.
            AdSpotControl.RefreshAd();
        }
    }
}
