/*
 * Keeps the push library's shared push manager in step with the app's toast setting and its
 * location tags. The constructor subscribes to MVVM Light messages: a toast toggle changes the
 * enabled notification types and opt-in status, while active-location and locations-loaded
 * messages only update ActiveLocation. Initialize reads the bundled configuration, starts the
 * library and creates a listener that logs registration results. Location subscriptions are kept
 * as "cityId:" tags in TagList, a local copy that each tag change assigns back to the manager
 * before UpdateRegistration sends the new state to the server.
 */
using System.Collections.Generic;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Models;
using GarroTo.Windows.Messages;
using GalaSoft.MvvmLight.Messaging;
using System.Linq;
using System.Collections.ObjectModel;
using ElnoNix;
using ElnoNix.Push;

namespace GarroTo.Windows.Services
{
    public class ElnoNixPushNotificationService : IPushNotificationService
    {
        /// <summary>
        /// Set by Initialize and null until it runs.
        /// </summary>
        private AirshipConfig _config;

        #region Public Properties

        public RegistrationEventListener RegistrationListener { get; set; }
        public LocationModel ActiveLocation { get; set; }
        /// <summary>
        /// Local copy of the "cityId:&lt;id&gt;" tags last sent to or read from the push manager;
        /// it stays null until a registration or the first tag lookup fills it.
        /// </summary>
        private List<string> TagList { get; set; }
        #endregion Public Properties

        #region Constructors

        public ElnoNixPushNotificationService()
        {
            // Registration happens on construction, so these messages are handled from then on,
            // whether or not Initialize has been called.
            Messenger.Default.Register<IsToastEnabledMessage>(this, OnIsToastEnabledMessageReceived);
            Messenger.Default.Register<ActiveLocationMessage>(this, OnActiveLocationMessageReceived);
            Messenger.Default.Register<LocationsLoadedMessage>(this, OnLocationsLoadedMessageReceived);
        }

        #endregion Constructors

        #region IPushNotification Implementations

        public void Initialize()
        {
            // Creating the listener attaches its logging handler to the shared manager's
            // registration event, so later registration results are logged.
            RegistrationListener = new RegistrationEventListener();

            // Settings come from the bundled XML asset; they are then used to start the library
            // and written to the debug log.
            _config = AirshipConfig.ReadConfig("Assets/Data/airshipconfig.xml");
            UAirship.TakeOff(_config);
            _config.DebugLog();
        }

        /// <summary>
        /// Static because it only touches the shared PushManager.
        /// </summary>
        private static void OnIsToastEnabledMessageReceived(IsToastEnabledMessage isToastEnabledMessage)
        {
            // Enabling gives toast-only delivery with opt-in, and disabling clears every type and
            // opts out; neither change reaches the server until UpdateRegistration runs.
            PushManager.Shared.EnabledNotificationTypes = isToastEnabledMessage.IsToastEnabled ? NotificationType.Toast : NotificationType.None;
            PushManager.Shared.ToastOptInStatus = isToastEnabledMessage.IsToastEnabled ? OptInStatus.OptedIn : OptInStatus.OptedOut;
            PushManager.Shared.UpdateRegistration();
        }

        private void OnActiveLocationMessageReceived(ActiveLocationMessage activeLocationMessage)
        {
            this.ActiveLocation = activeLocationMessage.ActiveLocation;
        }

        private void OnLocationsLoadedMessageReceived(LocationsLoadedMessage locationsLoadedMessage)
        {
            ObservableCollection<LocationModel> locations = locationsLoadedMessage.Locations;
            if (locations.Count > 0)
            {
                // The first loaded location becomes active, so a list of three picks index 0, and
                // an empty list leaves ActiveLocation unchanged.
                this.ActiveLocation = locations[0];
            }
        }

        public void RegisterChannelUriWithService(LocationModel homeLocation)
        {
            PushManager.Shared.EnabledNotificationTypes = NotificationType.Push | NotificationType.Toast;
            PushManager.Shared.ToastOptInStatus = OptInStatus.OptedIn;
            // Replaces any earlier tags with just the home location; for example, LocationId 42
            // gives the single tag "cityId:42".
            TagList = new List<string>() { "cityId:" + homeLocation.LocationId };
            PushManager.Shared.Tags = TagList;
            PushManager.Shared.UpdateRegistration();  // Should occur after methods
        }

        public void UnregisterChannelUriWithService()
        {
            // Opting out turns delivery off but leaves the stored tags as they are.
            PushManager.Shared.EnabledNotificationTypes = NotificationType.None;
            PushManager.Shared.ToastOptInStatus = OptInStatus.OptedOut;
            PushManager.Shared.UpdateRegistration();  // Should occur after methods
        }

        public bool IsToastable(string locationId)
        {
            // Loads the tags from the push manager on first use; if the manager has none, the list
            // stays null and later calls repeat the lookup.
            if (TagList == null)
            {
                var tags = PushManager.Shared.Tags;
                if (tags != null)
                {
                    TagList = tags.ToList();
                }
            }

            if (TagList == null)
            {
                return true;
            }

            return !TagList.Contains("cityId:" + locationId);
        }

        public void AddLocationToToastList(string locationId)
        {
            // Before any registration in this session, the list starts from the tags the push
            // library stored, or empty; duplicates are skipped so no redundant update is sent.
            if (TagList == null) TagList = (PushManager.Shared.Tags ?? new List<string>()).ToList();
            if (TagList.Contains("cityId:" + locationId)) return;

            TagList.Add("cityId:" + locationId);
            PushManager.Shared.Tags = TagList;
            PushManager.Shared.UpdateRegistration();
        }

        public void RemoveLocationFromToastList(string locationId)
        {
            // The list starts as in AddLocationToToastList; the server is sent the tags without
            // this location.
            if (TagList == null) TagList = (PushManager.Shared.Tags ?? new List<string>()).ToList();
            // Removing a tag that is not in the list changes nothing, but the update is still
            // sent.
            TagList.Remove("cityId:" + locationId);
            PushManager.Shared.Tags = TagList;
            PushManager.Shared.UpdateRegistration();
        }

        public void SendDemoToast()
        {
        }

        #endregion IPushNotification Implementations

        #region RegistrationListener

        /// <summary>
        /// Logs the app id and validity reported by the shared push manager's registration events.
        /// </summary>
        public class RegistrationEventListener
        {
            public RegistrationEventListener()
            {
                PushManager.Shared.RegistrationEvent += RegistrationComplete;
            }

            private static void RegistrationComplete(object sender, RegistrationEventArgs e)
            {
                Logger.Info("Registration complete, apid: " + e.Apid + " valid: " + e.IsValid);
            }
        }

        #endregion RegistrationListener
    }
}
