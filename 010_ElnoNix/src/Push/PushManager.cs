/*
 * Keeps one shared coordinator that gets a device ID (APID) from a first-run call, registers a
 * push channel through the platform registrar, and sends the resulting registration data to the
 * device API. Tags, alias, notification types and the stored channel live in
 * PushPreferences.Shared, and registration data is built from them. Register, UpdateIfNecessary
 * and Delete do not do the work directly; they queue it on registrationRunner, wrapped so that
 * exceptions are logged instead of thrown. InitShared must run first, because it creates the HTTP
 * clients those queued operations use. Registrar callbacks and results become events posted
 * through UAirship.PostMain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Threading.Tasks;
using ElnoNix.Push.Utilities;
using ElnoNix.Util;

namespace ElnoNix.Push
{
    public sealed class PushManager
    {
        public event EventHandler<RegistrationEventArgs> RegistrationEvent;

        public event EventHandler<PushReceivedEventArgs> PushReceivedEvent;

        public event EventHandler<PushActivatedEventArgs> PushActivatedEvent;

        // Singleton instance
        private static PushManager sharedPushManager = new PushManager();

        // internal HTTP clients
        private NeonClient neonClient;
        private DeviceApiClient deviceApiClient;

        // The current registration data state.
        private DeviceApiClient.RegistrationData lastRegistrationData;

        // Queue for channel registration and APID updates to occur in order
        // without blocking other operations
        private readonly TaskRunner<object> registrationRunner =
            new TaskRunner<object>();

        private IPushRegistrar pushRegistrar =
            PushRegistrarBuilder.NewRegistrar();

        /// <summary>
        /// A copy of the requested InterceptNotifications value, which InitShared applies to the
        /// registrar again.
        /// </summary>
        private bool interceptNotifications;
        private NotificationTypeObserver notificationTypeObserver;

        private PushManager()
        {
            this.TileWhitelist = new List<Uri>();

            // Device tags default to enabled
            this.DeviceTagsEnabled = true;
        }

        public static PushManager Shared
        {
            get { return sharedPushManager; }
        }

        internal static void Init()
        {
            sharedPushManager.InitShared();
        }

        internal void OnRegistration(RegistrationEventArgs e)
        {
            // Handlers are called from the callback posted through UAirship.PostMain. The null
            // check runs only when that callback runs, so if no subscriber is attached at that
            // moment, the event is dropped.
            UAirship.PostMain(() =>
            {
                if (this.RegistrationEvent != null)
                {
                    this.RegistrationEvent(this, e);
                }
            });
        }

        internal void OnPushReceived(PushReceivedEventArgs e)
        {
            UAirship.PostMain(() =>
            {
                if (this.PushReceivedEvent != null)
                {
                    this.PushReceivedEvent(this, e);
                }
            });
        }

        internal void OnPushActivated(PushActivatedEventArgs e)
        {
            UAirship.PostMain(() =>
            {
                if (this.PushActivatedEvent != null)
                {
                    this.PushActivatedEvent(this, e);
                }
            });
        }

        //
        // PushManager Accessors
        //

        public IList<string> Tags
        {
            get { return PushPreferences.Shared.Tags; }
            set { PushPreferences.Shared.Tags = value; }
        }

        public string Alias
        {
            get { return PushPreferences.Shared.Alias; }
            set { PushPreferences.Shared.Alias = value; }
        }

        public NotificationType EnabledNotificationTypes
        {
            get { return PushPreferences.Shared.EnabledNotificationTypes; }
            set { PushPreferences.Shared.EnabledNotificationTypes = value; }
        }

        public bool ToastEnabled
        {
            // Tests a flag: with EnabledNotificationTypes = Toast | Tile, masking with Toast
            // leaves Toast, so this returns true.
            get { return (this.EnabledNotificationTypes & NotificationType.Toast) == NotificationType.Toast; }
            set
            {
                if (value)
                {
                    this.EnabledNotificationTypes |= NotificationType.Toast;
                }
                else
                {
                    // Clears only the Toast bit and keeps the other types, so Toast | Tile becomes
                    // Tile. Each set writes the whole combined value back to
                    // PushPreferences.Shared.
                    this.EnabledNotificationTypes &= ~NotificationType.Toast;
                }
            }
        }

        public bool TilesEnabled
        {
            get { return (this.EnabledNotificationTypes & NotificationType.Tile) == NotificationType.Tile; }
            set
            {
                if (value)
                {
                    this.EnabledNotificationTypes |= NotificationType.Tile;
                }
                else
                {
                    // Clears only Tile, so Toast | Tile becomes Toast.
                    this.EnabledNotificationTypes &= ~NotificationType.Tile;
                }
            }
        }

        public OptInStatus ToastOptInStatus
        {
            get { return PushPreferences.Shared.ToastOptInStatus; }
            set { PushPreferences.Shared.ToastOptInStatus = value; }
        }

        public bool InterceptNotifications
        {
            get { return this.pushRegistrar.InterceptNotifications; }
            // One chained assignment sets both the registrar and the local field. The getter reads
            // the registrar, not the field.
            set { this.interceptNotifications = this.pushRegistrar.InterceptNotifications = value; }
        }

        public IList<Uri> TileWhitelist { get; set; }

        public bool DeviceTagsEnabled { get; set; }

        //
        // Airship initialization
        //

        internal void InitShared()
        {
            // Both clients are created only here, so Register, UpdateIfNecessary and Delete must
            // not run before Init, because their queued operations dereference these fields.
            neonClient = new NeonClient(UAirship.Shared.Options.NeonUrl);
            deviceApiClient = new DeviceApiClient(UAirship.Shared.Options.DeviceApiUrl);
            pushRegistrar.InterceptNotifications = this.interceptNotifications;

            notificationTypeObserver = new NotificationTypeObserver();
            // The observer is subscribed before the startup Register below, so later
            // notification-type changes lead to re-registration or deletion.
            PushPreferences.Shared.Subscribe(notificationTypeObserver);

            if (!PushPreferences.Shared.PushEnabled) { return; }
            // Registers at startup only when push is enabled and at least one of Toast or Tile is
            // enabled.
            if (this.ToastEnabled || this.TilesEnabled)
            {
                Register();
            }
        }

        //
        // Registration management worker thread
        //

        private async Task<object> AwaitSafelyAsync(Func<Task> operation)
        {
            try
            {
                // Any exception from the operation is logged and swallowed, and null is returned,
                // so the task handed to the runner does not fault.
                await operation();
            }
            catch (Exception e)
            {
                // No fatal exceptions!
                Logger.Info(e.Message);
                Logger.Verbose(e.StackTrace);
            }

            return null;
        }

        private void EnqueueOperation(TaskRunner<object> runner, Func<Task> operation)
        {
            // The operation starts only when the runner invokes this lambda, not when it is
            // enqueued.
            runner.NextAsync(() => AwaitSafelyAsync(() => operation()));
        }

        private async Task<PushChannel> RegisterChannelAsync()
        {
            // Set the delegates
            // This must be done before registration to make sure that
            // we capture any notifications that result from the registration
            // like reregistration on startup
            ((WP8PushRegistrar)this.pushRegistrar).TileWhitelist = this.TileWhitelist;
            // TileWhitelist is passed to the registrar on each channel registration, so whitelist
            // changes made before Register are used at that point.
            this.pushRegistrar.ChannelAction = this.HandlePushChannelCreated;
            this.pushRegistrar.PushReceivedAction = this.HandlePushReceived;
            this.pushRegistrar.PushActivatedAction = this.HandlePushActivated;

            // Register
            return await this.pushRegistrar.RegisterAsync(UAirship.Shared.Options);
        }

        private async Task<bool> UpdateAsync()
        {
            bool success = false;

            // Build the registration data
            DeviceApiClient.RegistrationData regData = BuildRegistrationData(
                    UAirship.Shared.Options, PushPreferences.Shared);

            // Send it
            success = await deviceApiClient.UpdateApidAsync(regData);

            // Send a registration notification to the observers
            if (success)
            {
                // Success! This is now our last known registration state
                OnRegistration(new RegistrationEventArgs(PushPreferences.Shared.Apid, true));
                // The data is recorded only after a success, so a failed send leaves the previous
                // state in place.
                this.lastRegistrationData = regData;
            }
            else
            {
                // Fatal exception, don't try again until the app restarts
                Logger.Error("Deivce API registration encountered a fatal error");

                OnRegistration(new RegistrationEventArgs(PushPreferences.Shared.Apid, false));
            }

            return success;
        }

        private async Task<bool> UpdateIfNecessaryAsync()
        {
            bool success;

            // Build the registration data
            DeviceApiClient.RegistrationData regData = BuildRegistrationData(
                UAirship.Shared.Options, PushPreferences.Shared);

            // Check for changes first
            if (!regData.Equals(this.lastRegistrationData))
            {
                success = await UpdateAsync();
            }
            else
            {
                Logger.Info("Registration data has not changed since last registration, skipping update");
                // Unchanged data counts as success, with no network call.
                success = true;
            }

            return success;
        }

        internal void UpdateIfNecessary()
        {
            this.EnqueueOperation(this.registrationRunner, () => this.UpdateIfNecessaryAsync());
        }

        private async Task<bool> DeleteAsync()
        {
            bool success = true;

            // Build the registration data
            DeviceApiClient.RegistrationData regData = BuildRegistrationData(
                UAirship.Shared.Options, PushPreferences.Shared);

            // Send it
            success = await deviceApiClient.DeleteApidAsync(regData);

            if (success)
            {
                Logger.Info("APID deleted successfully");
                // Clearing the cached state means the next update is not skipped as unchanged.
                this.lastRegistrationData = null;
            }
            else
            {
                Logger.Error("APID deletion encountered a fatal error");
            }

            return success;
        }

        internal void Delete()
        {
            this.EnqueueOperation(this.registrationRunner, () => this.DeleteAsync());
        }

        private async Task<bool> RegisterAsync()
        {
            bool success = false;

            // Firstrun (Get the APID)
            if (PushPreferences.Shared.Apid == null)
            {
                try
                {
                    String apid = await neonClient.FirstrunAsync();
                    Logger.Info("Firstrun succeeded, apid: " + apid);
                    PushPreferences.Shared.Apid = apid;
                }
                catch (FirstrunException e)
                {
                    Logger.Error("Firstrun encountered a fatal error: " + e.Message);
                    return false;
                }
            }

            // Register for a channel
            try
            {
                PushChannel channel = await RegisterChannelAsync();

                // The new channel URI and expiration are stored before UpdateIfNecessaryAsync
                // runs, so the built data includes them and a changed channel is sent.
                PushPreferences.Shared.ChannelUri = channel.Uri;
                PushPreferences.Shared.ChannelExpiration = channel.ExpirationUtc;
                success = await this.UpdateIfNecessaryAsync();
            }
            catch (ChannelRegistrationException e)
            {
                Logger.Error(e.Message);
                return false;
            }

            return success;
        }

        internal void Register()
        {
            // If registration is disabled, short circuit and just log a
            // debug message
            if (!PushPreferences.Shared.PushEnabled)
            {
                Logger.Debug("Push is disabled.");
                return;
            }

            this.EnqueueOperation(this.registrationRunner, () => this.RegisterAsync());
        }

        /// <summary>
        /// The APID, channel URI and expiration come from the preferences argument, but Alias and
        /// Tags are read through this instance's properties, which use PushPreferences.Shared. Tags
        /// are left unset when DeviceTagsEnabled is false, and AppKey and AppSecret become the
        /// device API credentials.
        /// </summary>
        internal DeviceApiClient.RegistrationData BuildRegistrationData(AirshipConfig options, PushPreferences preferences)
        {
            DeviceApiClient.RegistrationData regData = new DeviceApiClient.RegistrationData();

            regData.Apid = preferences.Apid;

            regData.Alias = this.Alias;
            if (this.DeviceTagsEnabled)
            {
                regData.Tags = this.Tags;
            }

            regData.Uri = preferences.ChannelUri;
            regData.ExpirationUtc = preferences.ChannelExpiration;

            regData.UserName = options.AppKey;
            regData.Password = options.AppSecret;

            return regData;
        }

        public void UpdateRegistration()
        {
            if (!PushPreferences.Shared.PushEnabled)
            {
                Logger.Debug("Skipping registration update: push is disabled.");
                return;
            }

            // Unlike Register, this registers no channel and sends data only when it differs from
            // the last accepted registration.
            this.UpdateIfNecessary();
        }

        // Receive notification type changed
        private class NotificationTypeObserver : IObserver<NotificationType>
        {
            public virtual void OnNext(NotificationType types)
            {
                // None means every type is disabled, so the channel is dropped and an APID delete
                // is queued.
                if (types == NotificationType.None)
                {
                    // Unregister
                    sharedPushManager.pushRegistrar.Unregister();
                    sharedPushManager.Delete();
                }
                else
                {
                    // Reregister
                    Logger.Debug("Notification type changed to "+types+". Registering.");
                    // Any other change drops the current channel first so that Register gets a
                    // fresh one. Register itself skips the work when push is disabled.
                    sharedPushManager.pushRegistrar.Unregister();
                    sharedPushManager.Register();
                }
            }

            public virtual void OnError(Exception e)
            {
                Logger.Debug("Error receiving NotificationType update: " + e.Message);
            }

            public virtual void OnCompleted()
            {
                // Do nothing.
            }
        }

        #region Channel Creation Observer

        private void HandlePushChannelCreated(PushChannel channel)
        {
            // The registrar reports channels through this callback, set in RegisterChannelAsync.
            // The new values are stored, and an update is queued that sends only if the data
            // changed.
            UAirship.PostMain(() =>
            {
                // Post the changes from the main thread
                PushPreferences.Shared.ChannelUri = channel.Uri;
                PushPreferences.Shared.ChannelExpiration = channel.ExpirationUtc;
                this.UpdateIfNecessary();
            });
        }

        #endregion

        #region Push Received Observer

        private void HandlePushReceived(PushNotification notification)
        {
            // Wraps the registrar callback in event args, and delivery goes through the callback
            // that OnPushReceived posts.
            this.OnPushReceived(new PushReceivedEventArgs (notification));
        }

        #endregion

        #region Push Activated Observer

        private void HandlePushActivated(PushNotification notification)
        {
            this.OnPushActivated(new PushActivatedEventArgs (notification));
        }

        #endregion
    }
}
