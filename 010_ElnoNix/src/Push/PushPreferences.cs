using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;

namespace ElnoNix.Push
{
    /// <summary>
    /// The push state kept across runs in the app's IsolatedStorageSettings: the APID, the
    /// channel, the tags and alias, and the notification types the user enabled. Observers hear of
    /// each change of the enabled types.
    /// </summary>
    internal sealed class PushPreferences
    {
        private static PushPreferences sharedPreferences = new PushPreferences();

        private readonly List<IObserver<NotificationType>> observers = new List<IObserver<NotificationType>>();

        private PushPreferences()
        {
        }

        internal static PushPreferences Shared
        {
            get { return sharedPreferences; }
        }

        internal string Apid
        {
            get { return Get<string>("ElnoNix.Apid"); }
            set { Set("ElnoNix.Apid", value); }
        }

        internal string ChannelUri
        {
            get { return Get<string>("ElnoNix.ChannelUri"); }
            set { Set("ElnoNix.ChannelUri", value); }
        }

        internal string ChannelExpiration
        {
            get { return Get<string>("ElnoNix.ChannelExpiration"); }
            set { Set("ElnoNix.ChannelExpiration", value); }
        }

        /// <summary>
        /// Each get returns a copy, so a caller that changes the list it got changes nothing
        /// stored, nor a registration already built from it, until it sets Tags again.
        /// </summary>
        internal IList<string> Tags
        {
            get
            {
                string[] tags = Get<string[]>("ElnoNix.Tags");
                return tags == null ? null : new List<string>(tags);
            }
            set { Set("ElnoNix.Tags", value == null ? null : new List<string>(value).ToArray()); }
        }

        internal string Alias
        {
            get { return Get<string>("ElnoNix.Alias"); }
            set { Set("ElnoNix.Alias", value); }
        }

        /// <summary>
        /// Observers are told only when the value changes.
        /// </summary>
        internal NotificationType EnabledNotificationTypes
        {
            get { return (NotificationType)Get<int>("ElnoNix.EnabledNotificationTypes"); }
            set
            {
                if (value == this.EnabledNotificationTypes)
                {
                    return;
                }

                Set("ElnoNix.EnabledNotificationTypes", (int)value);
                foreach (IObserver<NotificationType> observer in this.observers.ToArray())
                {
                    observer.OnNext(value);
                }
            }
        }

        internal OptInStatus ToastOptInStatus
        {
            get { return (OptInStatus)Get<int>("ElnoNix.ToastOptInStatus"); }
            set { Set("ElnoNix.ToastOptInStatus", (int)value); }
        }

        /// <summary>
        /// Push is enabled while any notification type is: turning every type off disables it,
        /// so the registration is then deleted and no longer updated.
        /// </summary>
        internal bool PushEnabled
        {
            get { return this.EnabledNotificationTypes != NotificationType.None; }
        }

        internal void Subscribe(IObserver<NotificationType> observer)
        {
            this.observers.Add(observer);
        }

        // The app's thread and the registration worker both read and write these, so one lock
        // covers each access and save.
        private static T Get<T>(string key)
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            lock (settings)
            {
                return settings.Contains(key) ? (T)settings[key] : default(T);
            }
        }

        private static void Set(string key, object value)
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            lock (settings)
            {
                settings[key] = value;
                settings.Save();
            }
        }
    }
}
