using System;
using Windows.Foundation;
using Windows.Storage;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.Phone.Controls;
using GarroTo.Windows.Contracts.Services;
using Microsoft.Phone.Shell;
using System.Windows;
using System.Windows.Navigation;
using System.Diagnostics;
using GarroTo.Windows.Phone.ViewModels;
using GarroTo.Windows.Contracts.ViewModels;
using System.IO.IsolatedStorage;

namespace GarroTo.Windows.Phone
{
    public partial class App
    {
        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public static PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Indicates whether the application has been initialized.
        /// </summary>
        private bool _phoneApplicationInitialized;

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Unhandled Exceptions
            UnhandledException += Application_UnhandledException;

            // Startup
            InitializeComponent();
            // Builds the frame and hooks its navigation handlers before anything else, so the
            // first navigation can set RootVisual and read a secondary-tile locationId.
            InitializePhoneApplication();

            // Language
            InitializeLanguage();

            // More information.
            if (!Debugger.IsAttached)
            {
                // Without an attached debugger, the frame-rate counter and the forced dark theme
                // are skipped, so release builds keep the system theme.
                return;
            }

            // Display the current frame rate counters.
            Current.Host.Settings.EnableFrameRateCounter = true;

            // Set the theme of the app.
            Microsoft.Phone.Controls.ThemeManager.ToDarkTheme();
        }

        /// <summary>
        /// Runs only on a fresh start; resuming from the background goes through
        /// Application_Activated instead, so push setup happens once per process.
        /// </summary>
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // Push notifications
            var push = SimpleIoc.Default.GetInstance<IPushNotificationService>();
            push.Initialize();

            var tracking = SimpleIoc.Default.GetInstance<ITrackingService>();
            // SetupAsync is not awaited, so launch continues while tracking setup may still be
            // running.
            tracking.SetupAsync();
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            var tracking = SimpleIoc.Default.GetInstance<ITrackingService>();
            // Tracking is set up again on every resume, because a tombstoned process comes back
            // through this event rather than Launching.
            tracking.SetupAsync();
        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // This marker in page state records that the app was deactivated, as opposed to a
            // fresh launch.
            PhoneApplicationService.Current.State["Key"] = "UserAction";

            var appSettingsViewModel = SimpleIoc.Default.GetInstance<ISettingsViewModel>();
            var liveTileEnabled = appSettingsViewModel.GetSettings().IsLiveTileEnabled;

            var liveTile = SimpleIoc.Default.GetInstance<ILiveTileService>();
            // Refreshes the tile on every suspend, passing the user's setting so the service can
            // decide whether to show live content.
            liveTile.Update(liveTileEnabled);
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            var appSettingsViewModel = SimpleIoc.Default.GetInstance<ISettingsViewModel>();
            var liveTileEnabled = appSettingsViewModel.GetSettings().IsLiveTileEnabled;

            var liveTile = SimpleIoc.Default.GetInstance<ILiveTileService>();
            liveTile.Update(liveTileEnabled);

            // Terminate runs after the tile update, so the update call must return before the
            // process ends.
            Current.Terminate();
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        #region Phone application initialization

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            if (_phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            
            // Runs only for the first navigation; CompleteInitializePhoneApplication detaches
            // itself afterwards.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;
            
            // Handle reset requests for clearing the backstack
            RootFrame.Navigated += CheckForResetNavigation;

            // Ensure we don't initialize again
            _phoneApplicationInitialized = true;
        }

        private void CompleteInitializePhoneApplication(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            var navigatedTo = e.Uri.ToString();
            // Only a secondary-tile launch carries locationId; a normal launch skips this and
            // opens the default location.
            if (navigatedTo.Contains("?") && navigatedTo.Contains("locationId"))
            {
                // Takes everything after "locationId=" (11 characters) to the end of the URI. For
                // "/Main.xaml?locationId=123", the result is "123". Any parameter that follows it
                // would end up inside the id as well.
                var ofsetLocationId = navigatedTo.IndexOf("locationId=", StringComparison.Ordinal) + 11;
                var length = navigatedTo.Length;
                var lengthLocationId = length - ofsetLocationId;
                var locationId = navigatedTo.Substring(ofsetLocationId, lengthLocationId);

                // The cast to the concrete LocationViewModel gives access to the launch setters;
                // if the registered type differs, they are skipped.
                var locationStartPageViewModel = SimpleIoc.Default.GetInstance<ILocationViewModel>() as LocationViewModel;
                if (locationStartPageViewModel != null)
                {
                    // The setters run before RootVisual is assigned, so the first page renders
                    // with the pinned location already active.
                    locationStartPageViewModel.SetDefaultLaunch(false);
                    locationStartPageViewModel.SetLaunchFromSecodaryTile(true);
                    locationStartPageViewModel.SetActiveLocation(locationId);
                }
            }
            if (RootFrame != null && RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            if (RootFrame != null) RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        /// <summary>
        /// A Reset navigation comes from fast app resume; the following navigation decides whether
        /// the old back stack is discarded.
        /// </summary>
        private void CheckForResetNavigation(object sender, NavigationEventArgs e)
        {
            // If the app has received a 'reset' navigation, then we need to check
            // on the next navigation to see if the page stack should be reset
            if (e.NavigationMode == NavigationMode.Reset)
                RootFrame.Navigated += ClearBackStackAfterReset;
        }

        /// <summary>
        /// This is a one-shot handler. It unsubscribes first, so a later navigation never clears
        /// the stack again.
        /// </summary>
        private void ClearBackStackAfterReset(object sender, NavigationEventArgs e)
        {
            // Unregister the event so it doesn't get called again
            RootFrame.Navigated -= ClearBackStackAfterReset;

            // Only clear the stack for 'new' (forward) and 'refresh' navigations
            if (e.NavigationMode != NavigationMode.New && e.NavigationMode != NavigationMode.Refresh)
                return;

            // For UI consistency, clear the entire page stack
            while (RootFrame.RemoveBackEntry() != null)
            {
                ; // do nothing
            }
        }
        #endregion

        private void InitializeLanguage()
        {
        }
    }
}
