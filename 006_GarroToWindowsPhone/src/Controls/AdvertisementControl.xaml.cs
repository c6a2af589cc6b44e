/*
 * Hosts an ad spot and fills the ad SDK's request parameters from weather and location data. The
 * constructor reads the language code once from the settings view model. OnLoaded sizes the spot
 * from the DataContext's 480x80 ad model and attaches SDK event handlers. Each new Advertisement
 * value then overrides that size and copies its fields into custom parameters. RefreshAd asks the
 * SDK for an ad with whatever parameters have been gathered, and SetParameter adds one directly.
 */
using System.Windows;
using System.Windows.Controls;
using Norvinex.AdSDK;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Phone.ViewModels;
using GarroTo.Windows.Phone.Resources;
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Phone.Controls
{
    public partial class AdvertisementControl : UserControl
    {
        /// <summary>
        /// The change callback runs whenever a binding or code assigns a new model; the default of
        /// null never triggers it.
        /// </summary>
        public static readonly DependencyProperty AdvertisementProperty =
            DependencyProperty.Register("Advertisement",
                typeof(AdvertisementModel),
                typeof(AdvertisementControl),
                new PropertyMetadata(null, OnAdvertisementPropertyChanged));

        /// <summary>
        /// Set in OnLoaded from the DataContext; it stays null if the DataContext is not a
        /// CaltetoViewModelBase.
        /// </summary>
        private CaltetoViewModelBase _viewModel;
        private string _languageIsoCode;

        public AdvertisementModel Advertisement
        {
            get { return (AdvertisementModel)GetValue(AdvertisementProperty); }
            set { SetValue(AdvertisementProperty, value); }
        }

        /// <summary>
        /// Forwards only the new value to the instance method; the old model is ignored.
        /// </summary>
        private static void OnAdvertisementPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((AdvertisementControl)sender).OnAdvertisementPropertyChanged((AdvertisementModel)eventArgs.NewValue);
        }

        public AdvertisementControl()
        {
            this.InitializeComponent();

            // Language
            var settingsViewModel = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ISettingsViewModel>();
            // Requires ISettingsViewModel to be registered and its settings to carry a non-null
            // Language, otherwise the constructor throws.
            _languageIsoCode = settingsViewModel.GetSettings().Language.IsoCode;

            // Events
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _viewModel = this.DataContext as CaltetoViewModelBase;
            // Without a suitable view model or 480x80 model the spot keeps its XAML size and no
            // SDK handlers or ad options are set.
            if (_viewModel == null || _viewModel.Advertisement480X80 == null)
            {
                return;
            }
            
            AdSpotControl.AdSpace = _viewModel.Advertisement480X80.AdUnitID;
            AdSpotControl.Width = _viewModel.Advertisement480X80.Width;
            AdSpotControl.Height = _viewModel.Advertisement480X80.Height;

            AdManager.NorvinexAdFailed += AdManager_NorvinexAdFailed;
            AdManager.NorvinexAdReceived += AdManager_NorvinexAdReceived;
            AdManager.NorvinexLeavingApplication += AdManager_NorvinexLeavingApplication;
            AdManager.NorvinexOverlayOpened += AdManager_NorvinexOverlayOpened;

            AdManager.setGestureRequiredToOpenAds(true);
            AdManager.setRefreshInterval(30);
        }

        private void OnAdvertisementPropertyChanged(AdvertisementModel newValue)
        {
            // A cleared model (a binding or DataContext set back to null) leaves the ad as it is.
            if (newValue == null)
            {
                return;
            }

            // Server URL and size here replace what OnLoaded took from the DataContext, so the
            // latest Advertisement value decides the spot's size.
            AdManager.parameters.serverUrl = newValue.ServerUrl;
            AdSpotControl.AdSpace = newValue.AdUnitID;
            AdSpotControl.Width = newValue.Width;
            AdSpotControl.Height = newValue.Height;

            // With version parts "2", "1" and "5" this gives "win8phone_2.1.5".
            var appVersion = "win8phone_" +
                AppResources.VersionMajor + "." +
                AppResources.VersionMinor + "." +
                AppResources.VersionRevision;

            AdManager.parameters.addCustomParameter("partner", "windowsapp8");
            AdManager.parameters.addCustomParameter("adtestkey", "none");
            AdManager.parameters.addCustomParameter("appversion", appVersion);
            AdManager.parameters.addCustomParameter("section", newValue.Section);
            AdManager.parameters.addCustomParameter("lang", _languageIsoCode ?? "en-us");
            AdManager.parameters.addCustomParameter("latlongtype", newValue.LocationType ?? "weather");

            if (newValue.Location != null)
            {
                AdManager.parameters.addCustomParameter("city", newValue.Location.LocationId);
                AdManager.parameters.addCustomParameter("country", newValue.Location.CountryCode);
                AdManager.parameters.addCustomParameter("state", newValue.Location.AdminCode);
                AdManager.parameters.zip = newValue.Location.PostalCode;
            }

            // Explicit coordinates win only when both are present and neither is the string "0";
            // otherwise the Location's coordinates are used.
            if (newValue.LocationLat != null
                && newValue.LocationLat != "0"
                && newValue.LocationLon != null
                && newValue.LocationLon != "0")
            {
                // Decimal commas become points, e.g. "48,2" and "16,37" become "48.2" and "16.37".
                // The replacement is written back into the model, so other readers of the same
                // model see the changed text.
                if (newValue.LocationLat.Contains(","))
                {
                    newValue.LocationLat = newValue.LocationLat.Replace(",", ".");
                }
                if (newValue.LocationLon.Contains(","))
                {
                    newValue.LocationLon = newValue.LocationLon.Replace(",", ".");
                }
                AdManager.parameters.addCustomParameter("lat", newValue.LocationLat );
                AdManager.parameters.addCustomParameter("long", newValue.LocationLon );
            }
            else if (newValue.Location != null)
            {
                // This branch calls Contains directly, so Latitude and Longitude must be non-null
                // whenever Location is set.
                if (newValue.Location.Latitude.Contains(","))
                {
                    newValue.Location.Latitude = newValue.Location.Latitude.Replace(",", ".");
                }
                if (newValue.Location.Longitude.Contains(","))
                {
                    newValue.Location.Longitude = newValue.Location.Longitude.Replace(",", ".");
                }
                AdManager.parameters.addCustomParameter("lat", newValue.Location.Latitude);
                AdManager.parameters.addCustomParameter("long", newValue.Location.Longitude);
            }

            // The optional weather fields are each sent only when they are non-empty.
            if (!string.IsNullOrEmpty(newValue.CurrentSkyCode))
            {
                AdManager.parameters.addCustomParameter("cuwx", newValue.CurrentSkyCode);
            }

            if (!string.IsNullOrEmpty(newValue.CurrentTemperature))
            {
                AdManager.parameters.addCustomParameter("cuhi", newValue.CurrentTemperature);
            }

            if (!string.IsNullOrEmpty(newValue.CurrentHumidity))
            {
                AdManager.parameters.addCustomParameter("cuhd", newValue.CurrentHumidity);
            }

            if (!string.IsNullOrEmpty(newValue.ForecastDaySkyCode))
            {
                AdManager.parameters.addCustomParameter("fc1wx", newValue.ForecastDaySkyCode);
            }
        }

        /// <summary>
        /// Uses the parameters gathered so far, so set Advertisement before calling this for the
        /// model's values to be part of the request.
        /// </summary>
        public void RefreshAd()
        {
            // Refresh Ad
            AdManager.GetAd(AdSpotControl);
        }

        /// <summary>
        /// The four SDK event handlers are attached in OnLoaded but do nothing.
        /// </summary>
        private static void AdManager_NorvinexAdFailed(object sender, System.EventArgs e)
        {
        }

        private static void AdManager_NorvinexAdReceived(object sender, System.EventArgs e)
        {
        }

        private static void AdManager_NorvinexLeavingApplication(object sender, System.EventArgs e)
        {
        }

        private static void AdManager_NorvinexOverlayOpened(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Adds one parameter alongside those taken from the model; it applies to the next ad
        /// request.
        /// </summary>
        public void SetParameter(string parameter, string value)
        {
            AdManager.parameters.addCustomParameter(parameter, value);
        }
    }
}
