using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Contracts.Views;
using GarroTo.Windows.Phone.ViewModels;
using GarroTo.Windows.Services;
using GarroTo.Windows.Services.Phone;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace GarroTo.Windows.Phone
{
   /// <summary>
   /// This class contains static references to all the view models in the
   /// application and provides an entry point for the bindings.
   /// </summary>
   public partial class ViewModelLocator
   {
      #region Constructors (1) 

      /// <summary>
      /// Initializes a new instance of the ViewModelLocator class.
      /// </summary>
      public ViewModelLocator()
      {
         // Must run before any ServiceLocator.Current lookup, including the property getters
         // below, or those lookups have no provider.
         ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

         //////////////////////////////////////////////////////////////////////////
         // Register the data services
         //////////////////////////////////////////////////////////////////////////
         SimpleIoc.Default.Register<IPushNotificationService, ElnoNixPushNotificationService>(true);
         // Passing true creates each instance at registration time, so constructors run here in
         // this order, and any service resolved by a constructor must already be registered above
         // it.
         SimpleIoc.Default.Register<ILoggingService, LoggingService>(true);
         SimpleIoc.Default.Register<ITrackingService, FlurryTrackingService>(true);
         SimpleIoc.Default.Register<IDialogService, DialogService>(true);
         SimpleIoc.Default.Register<INavigationService, Services.NavigationService>(true);
         SimpleIoc.Default.Register<ILocationDataService, LocationDataService>(true);
         SimpleIoc.Default.Register<IGeoCodeService, BingMapsGeoCodeService>(true);
         SimpleIoc.Default.Register<IWeatherDataService, WeatherDataService>(true);
         SimpleIoc.Default.Register<IVideoFeedService, BrightcoveVideoFeedService>(true);
         SimpleIoc.Default.Register<IMapTileService, MapTileService>(true);
         SimpleIoc.Default.Register<IAlertDataService, AlertDataService>(true);
         SimpleIoc.Default.Register<ILockScreenService, LockScreenAzureService>(true);
         SimpleIoc.Default.Register<ILiveTileService, LiveTileService>(true);

         //////////////////////////////////////////////////////////////////////////
         // Register the Views
         //////////////////////////////////////////////////////////////////////////
         RegisterViews();

         //////////////////////////////////////////////////////////////////////////
         // Register the view models
         //////////////////////////////////////////////////////////////////////////
         SimpleIoc.Default.Register<IMainViewModel, MainViewModel>(true);
         // View models are created eagerly, so their constructors, including VideoViewModel's
         // SimpleIoc lookup of IVideoFeedService, run now and rely on the services registered
         // above.
         SimpleIoc.Default.Register<IMapsViewModel, MapsViewModel>(true);
         SimpleIoc.Default.Register<ILifestylesViewModel, LifestylesViewModel>(true);
         SimpleIoc.Default.Register<IVideoViewModel, VideoViewModel>(true);
         SimpleIoc.Default.Register<IAlertsViewModel, AlertsViewModel>(true);
         SimpleIoc.Default.Register<ILocationViewModel, LocationViewModel>(true);
         SimpleIoc.Default.Register<ISettingsViewModel, SettingsViewModel>(true);
      }

      #endregion Constructors

      #region Public Properties (7) 

      /// <summary>
      /// The Location view model instance.
      /// </summary>
      public LocationViewModel LocationViewModel
      { 
         // SimpleIoc returns one shared instance per interface, so every page bound to this
         // property shares the same view model. The cast yields null if a different implementation
         // is registered.
         get { return ServiceLocator.Current.GetInstance<ILocationViewModel>() as LocationViewModel; }
      }

      /// <summary>
      /// The Main view model instance.
      /// </summary>
      public MainViewModel MainViewModel
      {
         get { return ServiceLocator.Current.GetInstance<IMainViewModel>() as MainViewModel; }
      }
      
      /// <summary>
      /// The Maps view model instance.
      /// </summary>
      public MapsViewModel MapsViewModel
      {
         get { return ServiceLocator.Current.GetInstance<IMapsViewModel>() as MapsViewModel; }
      }
      
      /// <summary>
      /// The Lifestyles view model instance.
      /// </summary>
      public LifestylesViewModel LifestylesViewModel
      {
         get { return ServiceLocator.Current.GetInstance<ILifestylesViewModel>() as LifestylesViewModel; }
      }

      /// <summary>
      /// The Alerts view model instance.
      /// </summary>
      public AlertsViewModel AlertsViewModel
      {
         get { return ServiceLocator.Current.GetInstance<IAlertsViewModel>() as AlertsViewModel; }
      }

      /// <summary>
      /// The Video view model instance.
      /// </summary>
      public VideoViewModel VideoViewModel
      {
         get { return ServiceLocator.Current.GetInstance<IVideoViewModel>() as VideoViewModel; }
      }

      /// <summary>
      /// The Settings view model instance.
      /// </summary>
      public SettingsViewModel SettingsViewModel
      {
         get { return ServiceLocator.Current.GetInstance<ISettingsViewModel>() as SettingsViewModel; }
      }

      #endregion Public Properties

      #region Public Methods (1) 

      static partial void RegisterViews();

      public static void Cleanup()
      {
      }

      #endregion Public Methods
   }
}
