/*
 * Holds the query-string map sent with every ad request, together with the ad and notification
 * server URLs. The internal constructor seeds the map with the device id, the default ad space, a
 * platform tag, the SDK assembly version and a markup type, then the stored Norvinex id and user
 * agent. The copy constructor duplicates the map and the URLs only. The public setters and keyword
 * methods write straight into the map through its Add and indexer, and every entry ends up
 * URL-encoded as a query parameter by NetworkHelper.createRequestUrl.
 */
using System;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Info;
using System.Device.Location;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;


namespace Norvinex.AdSDK
{
    public class Parameters
    {
        internal const string MILLENIAL_NETWORK_ID = "clMmi";
        internal const string NORVINEX_INCLUDE_WETWORK = "NorvinexIncNw";
        internal const string AGE_KEY = "age";
        internal const string ZIP_KEY = "zip";
        internal const string LATITUDE_KEY = "lat";
        internal const string LONGITUDE_KEY = "long";
        internal const string KEYWORDS_KEY = "kw";
        internal const string ADSPACE_KEY = "as";
        internal const string NORVINEX_ID_KEY = "aid";
        internal const string DEFAULT_ADSPACE_ID = "10013";
        internal const string USER_AGENT_STORAGE_KEY = "NorvinexUserAgent";
        internal const string NORVINEX_ID_STORAGE_KEY = "NorvinexId";
        private string serverUrl_ = null;
        /// <summary>
        /// When left null, NetworkHelper falls back to its demo server for both requests and
        /// notifications.
        /// </summary>
        public string serverUrl { get { return serverUrl_; } set { serverUrl_ = value; } }
        private string notificationServerUrl_ = null;
        /// <summary>
        /// When set, notifications go here instead of to an address derived from serverUrl.
        /// </summary>
        public string notificationServerUrl { get { return notificationServerUrl_; } set { notificationServerUrl_ = value; } }
        internal mutableDictionary parametersMap = new mutableDictionary();
        /// <summary>
        /// Set only by the adSpace setter.
        /// </summary>
        internal bool adSpaceChanged = false;
        public enum Gender { Unknown, Male, Female };
        private GeoCoordinate mGeoCoordinate = null;
        private Gender m_gender = Gender.Unknown;

        /// <summary>
        /// The order matters: the stored Norvinex id and user agent are added after the defaults,
        /// so the map entries they create sit alongside the seeded ones.
        /// </summary>
        internal Parameters()
	    {
            string deviceID = GetDeviceUniqueID();
            // The same device id is sent as both "uid" and "dpid". It is an empty string when the
            // id is unavailable and no debugger is attached.
            parametersMap.Add("uid", deviceID);
            parametersMap.Add("dpid", deviceID);
            parametersMap.Add(ADSPACE_KEY, DEFAULT_ADSPACE_ID);
            parametersMap.Add("stype", "WP");
            parametersMap.Add("sver", version());
            parametersMap.Add("mu", "xhtml");
            addNorvinexId();
            addUserAgent();
        }
        /// <summary>
        /// The copy takes every map entry and both URLs. The gender and geo fields and
        /// adSpaceChanged are not copied, although their "ge", "lat" and "long" map entries are.
        /// </summary>
        internal Parameters(Parameters replicate)
        {
            foreach (string key in replicate.parametersMap.Keys)
                parametersMap.Add(key, replicate.parametersMap[key]);
            this.serverUrl = replicate.serverUrl;
            this.notificationServerUrl = replicate.notificationServerUrl;
        }
        /// <summary>
        /// Returns true only when Assembly.Load succeeds for the given name. Any exception gives
        /// false.
        /// </summary>
        internal static bool checkSDK(string DllName)
        {
            bool rc = false;
            try
            {
                Assembly a = Assembly.Load(DllName);
                rc = true;
            }
            catch
            {
                rc = false;
            }
            return rc;
        }
        /// <summary>
        /// Reads the value that NetworkHelper's browser probe saved. When nothing is stored, no
        /// "ua" entry is created.
        /// </summary>
        internal void addUserAgent()
        {
            IsolatedStorageSettings appSettings = IsolatedStorageSettings.ApplicationSettings;
            if (appSettings.Contains(USER_AGENT_STORAGE_KEY))
            {
                userAgent = appSettings[USER_AGENT_STORAGE_KEY].ToString();
                Debug.WriteLine("[Norvinex] Got user agent from storage: " + userAgent);
            }
        }

        /// <summary>
        /// Takes the text between "Version=" and the next comma of the assembly's full name. For
        /// example, "Sdk, Version=a.b.c.d, Culture=neutral, ..." gives "a.b.c.d".
        /// </summary>
        internal string version()
        {
            string fullName = System.Reflection.Assembly.GetExecutingAssembly().FullName;
            fullName = fullName.Substring(fullName.IndexOf("Version=") + ("Version=").Length);
            fullName = fullName.Substring(0, fullName.IndexOf(',')) ;
            return fullName; 
        }

        /// <summary>
        /// Removes every occurrence of the given network id from the include-network value, and
        /// does nothing if that entry is absent.
        /// </summary>
        internal void Remove3rdPartyNetwork(string Nw)
        {
            if (parametersMap.ContainsKey(NORVINEX_INCLUDE_WETWORK))
            {
                string n = parametersMap[NORVINEX_INCLUDE_WETWORK];
                parametersMap[NORVINEX_INCLUDE_WETWORK] = n.Replace(Nw, string.Empty);
            }
        }

        /// <summary>
        /// The getter reads the "as" entry, which the constructor seeds with the default ad space.
        /// The setter also marks the ad space as changed.
        /// </summary>
        internal string adSpace { get { return parametersMap[ADSPACE_KEY]; } set { parametersMap.Add(ADSPACE_KEY, value); adSpaceChanged = true; } }
        /// <summary>
        /// Formatted as day, month and four-digit year with no separators.
        /// </summary>
        public DateTime dob { set { parametersMap.Add("dob", string.Format("{0:ddMMyyyy}", value)); } }
        public string partner { set { parametersMap.Add("prt", value); } }
        public string zip { set { parametersMap.Add(ZIP_KEY, value); } }
        public string dma { set { parametersMap.Add("dma", value); } }
        public string stateCode { set { parametersMap.Add("st", value); } }
        public string countryCode { set { parametersMap.Add("co", value); } }
        /// <summary>
        /// Invariant culture keeps "." as the decimal separator whatever the phone's locale. A null
        /// value throws before anything is stored.
        /// </summary>
        public GeoCoordinate geoCoordinate { internal get { return mGeoCoordinate; } set { parametersMap.Add(LATITUDE_KEY, value.Latitude.ToString(CultureInfo.InvariantCulture)); parametersMap.Add(LONGITUDE_KEY, value.Longitude.ToString(CultureInfo.InvariantCulture)); mGeoCoordinate = value; } }
        public Gender gender
        {
            internal get { return m_gender; }
            set 
            { 
                // Unknown adds nothing, so a "ge" entry from an earlier Male or Female assignment
                // stays in the map.
                if (Gender.Male == value )
                    parametersMap.Add("ge", "m"); 
                else if (Gender.Female == value)
                    parametersMap.Add("ge", "f");
                m_gender = value;
            }
        }
        public int age { set { parametersMap.Add(AGE_KEY, value.ToString()); } }
        /// <summary>
        /// Keywords form one "kw" string with each keyword followed by "|". For example, adding "a"
        /// and then "b" gives "a|b|", and adding "a" again leaves it unchanged.
        /// </summary>
        public void addKeyword(string keyword)
        {
            if (parametersMap.ContainsKey(KEYWORDS_KEY))
            {
                if (parametersMap[KEYWORDS_KEY].Contains(keyword + "|"))
                    return;
                parametersMap[KEYWORDS_KEY] += keyword + "|";
            }
            else
                parametersMap.Add(KEYWORDS_KEY, keyword + "|");
        }
        /// <summary>
        /// Removes every "keyword|" occurrence. The "kw" entry stays in the map even when it
        /// becomes empty.
        /// </summary>
        public void removeKeyword(string keyword)
        {
            if (parametersMap.ContainsKey(KEYWORDS_KEY))
            {
                parametersMap[KEYWORDS_KEY] = parametersMap[KEYWORDS_KEY].Replace(keyword + "|", "");
            }
        }
        /// <summary>
        /// Excluded keywords use the same pipe-terminated scheme under the "nk" key.
        /// </summary>
        public void excludeKeyword(string keyword)
        {
            if (parametersMap.ContainsKey("nk"))
            {
                if (parametersMap["nk"].Contains(keyword + "|"))
                    return;
                parametersMap["nk"] += keyword + "|";
            }
            else
                parametersMap.Add("nk", keyword + "|");
        }
        public void removeExcludeKeyword(string keyword)
        {
            if (parametersMap.ContainsKey("nk"))
            {
                parametersMap["nk"] = parametersMap["nk"].Replace(keyword + "|", "");
            }
        }
        public bool Test
        {
            set
            {
                parametersMap.Add("ts", value ? "1" : "0");
            }
        }
        public void addCustomParameter(string key, string value)
        {
            parametersMap.Add(key, value);
        }
        /// <summary>
        /// Stored in the map as "ua", so it is both sent as a query parameter and copied by the
        /// copy constructor. It is null when absent.
        /// </summary>
        internal string userAgent 
        { 
            get 
            {
                if (parametersMap.ContainsKey("ua"))
                    return parametersMap["ua"];
                else
                    return null; 
            }
            set
            {
                parametersMap.Add("ua", value);
            }
        }
        /// <summary>
        /// Picks up the id that NetworkHelper saved from an X-NORVINEX-AID response header.
        /// </summary>
        private void addNorvinexId()
        {
            IsolatedStorageSettings appSettings = IsolatedStorageSettings.ApplicationSettings;
            if (appSettings.Contains(NORVINEX_ID_STORAGE_KEY))
            {
                parametersMap.Add(NORVINEX_ID_KEY, appSettings[NORVINEX_ID_STORAGE_KEY].ToString());
            }
        }

        /// <summary>
        /// Returns the Base64 form of the DeviceUniqueId property. When it is unavailable, this
        /// throws if a debugger is attached and otherwise returns an empty string.
        /// </summary>
        internal static string GetDeviceUniqueID()
        {
            byte[] id = null;
            object uniqueId;
            if (DeviceExtendedProperties.TryGetValue("DeviceUniqueId", out uniqueId))
                id = (byte[])uniqueId;
            if (id == null)
            {
                if (Debugger.IsAttached)
                    throw new Exception("Norvinex: ID_CAP_IDENTITY_DEVICE Capability Required.");
                return "";
            }
            else
                return Convert.ToBase64String(id);
        }

    }
}
