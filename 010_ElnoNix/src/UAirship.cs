using System;
using System.Windows;
using ElnoNix.Push;

namespace ElnoNix
{
    /// <summary>
    /// The library's entry: TakeOff keeps the app's config as Options and starts the PushManager.
    /// </summary>
    public sealed class UAirship
    {
        private static UAirship sharedAirship = new UAirship();

        private UAirship()
        {
        }

        public static UAirship Shared
        {
            get { return sharedAirship; }
        }

        public AirshipConfig Options { get; private set; }

        /// <summary>
        /// Options must be set before PushManager.Init, which builds its clients from them.
        /// </summary>
        public static void TakeOff(AirshipConfig config)
        {
            sharedAirship.Options = config;
            PushManager.Init();
        }

        /// <summary>
        /// Runs the action later on the app's UI thread, through the Dispatcher.
        /// </summary>
        public static void PostMain(Action action)
        {
            Deployment.Current.Dispatcher.BeginInvoke(action);
        }
    }
}
