using System;
using System.IO;
using System.Xml.Linq;

namespace ElnoNix
{
    /// <summary>
    /// The app's push settings, read once from an XML file in the app's folder: the firstrun
    /// ("Neon") and Device API base URLs, and the app key and secret sent as Basic credentials.
    /// </summary>
    public sealed class AirshipConfig
    {
        private AirshipConfig()
        {
        }

        public string NeonUrl { get; private set; }

        public string DeviceApiUrl { get; private set; }

        public string AppKey { get; private set; }

        public string AppSecret { get; private set; }

        /// <summary>
        /// The path is relative to the app's folder; each setting is the element of its name under
        /// the root, and a missing element leaves it null.
        /// </summary>
        public static AirshipConfig ReadConfig(string path)
        {
            XElement root = XDocument.Load(Path.Combine(AppContext.BaseDirectory, path)).Root;

            AirshipConfig config = new AirshipConfig();
            config.NeonUrl = (string)root.Element("NeonUrl");
            config.DeviceApiUrl = (string)root.Element("DeviceApiUrl");
            config.AppKey = (string)root.Element("AppKey");
            config.AppSecret = (string)root.Element("AppSecret");
            return config;
        }

        /// <summary>
        /// Logs the settings, all but the secret.
        /// </summary>
        public void DebugLog()
        {
            Logger.Debug("AirshipConfig NeonUrl: " + this.NeonUrl);
            Logger.Debug("AirshipConfig DeviceApiUrl: " + this.DeviceApiUrl);
            Logger.Debug("AirshipConfig AppKey: " + this.AppKey);
        }
    }
}
