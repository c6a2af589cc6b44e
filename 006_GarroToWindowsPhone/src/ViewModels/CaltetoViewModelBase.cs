/*
 * Base view model that holds advertisement, cobranding and attribution state for pages. Outside
 * design mode, the constructor resolves logging and navigation from SimpleIoc and subscribes to
 * four messenger messages. Initialize, which derived classes call through base.Initialize, sets
 * the ad-unit identifiers, builds the 480x80 advertisement and starts loading the DMA cobranding
 * table. That table lives in static fields, so all instances share it. Settings messages rebuild
 * the ad with partner code and language, and active-location messages then give it a location.
 * GetDmaEntry broadcasts a cobranding result that every registered instance applies to
 * IsDmaCobranded and DmaCobranding.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml;
using System.Xml.Serialization;
using GarroTo.Windows.Contracts;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GarroTo.Windows.Services;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Device.Location;
using Windows.Storage;
using System.Runtime.Serialization;
using Microsoft.Phone.Net.NetworkInformation;
using Windows.ApplicationModel;
using Windows.Devices.Geolocation;
using System.Threading;

namespace GarroTo.Windows.Phone.ViewModels
{
    public class CaltetoViewModelBase : ViewModelBase
    {
        #region Properties
        protected bool IsInitialized;

        protected SettingsModel _settings;
        /// <summary>
        /// OnActiveLocationMessageReceived reads Settings.IsGpsEnabled once the ad exists, so a
        /// settings message is expected to arrive before any active-location message.
        /// </summary>
        public SettingsModel Settings { get { return _settings; } set { if (_settings == value) { return; } _settings = value; RaisePropertyChanged("Settings"); } }

        private string _updatedAt;
        public string UpdatedAt { get { return _updatedAt; } set { if (_updatedAt == value) { return; } _updatedAt = value; RaisePropertyChanged("UpdatedAt"); } } 
        
        private bool _isTileLayerAttributed;
        /// <summary>
        /// Gets or sets a property to determine whether tile layer is attributed.
        /// </summary>
        public bool IsTileLayerAttributed { 
            get { return _isTileLayerAttributed; }
            set
            {
                if (_isTileLayerAttributed == value)
                {
                    return;
                }
                _isTileLayerAttributed = value;
                RaisePropertyChanged("IsTileLayerAttributed");
            } 
        }

        private string _tileLayerBrandingImage;

        /// <summary>
        /// Gets or sets the tile layer attribution URI of image for disclosure control.
        /// </summary>
        public string TileLayerBrandingImage
        {
            get { return _tileLayerBrandingImage; }
            set
            {
                if (_tileLayerBrandingImage == value)
                {
                    return;
                }
                _tileLayerBrandingImage = value;
                RaisePropertyChanged("TileLayerBrandingImage");
            }
        }

        private bool _isDmaCobranded;

        public bool IsDmaCobranded
        {
            get { return _isDmaCobranded; }
            set
            {
                if (_isDmaCobranded == value)
                {
                    return;
                }
                _isDmaCobranded = value;
                RaisePropertyChanged("IsDmaCobranded");
            }
        }
        private DmaEntry _dmaCobranding;

        public DmaEntry DmaCobranding
        {
            get { return _dmaCobranding; }
            set 
            { if (_dmaCobranding == value)
                {
                    return;
                }
                _dmaCobranding = value;
                RaisePropertyChanged("DmaCobranding");
            }
        }

        /// <summary>
        /// Cobranding entries read from the packaged XML, shared by all instances and loaded at
        /// most once while the list is non-empty.
        /// </summary>
        protected static List<DmaEntry> CobrandingDmaEntries;

        /// <summary>
        /// Maps each entry's MarketID to its entry for GetDmaEntry. It is null before loading
        /// finishes and after a failed load, and GetDmaEntry then reports not cobranded.
        /// </summary>
        protected static Dictionary<int, DmaEntry> DmaMap;
        private bool _isAttributed;

        /// <summary>
        /// Gets or sets the IsAttributed
        /// </summary>
        public bool IsAttributed
        {
            get { return _isAttributed; }
            // Unlike the other setters, this one raises a change notification on every set, even
            // when the value is unchanged.
            set
            {
                _isAttributed = value;
                RaisePropertyChanged("IsAttributed");
            }
        }
        private bool _isPartnership;

        public bool IsPartnership
        {
            get { return _isPartnership; }
            set
            {
                if (_isPartnership == value)
                {
                    return;
                }
                _isPartnership = value;
                RaisePropertyChanged("IsPartnership");
            }
        }
        protected string AdApplicationID;
        protected string AdUnitId480X480;
        protected string AdUnitServerUrl;

        private AdvertisementModel _advertisement480X80;
        public AdvertisementModel Advertisement480X80
        {
            get { return _advertisement480X80; }
            // The setter raises a notification even for the same object, and
            // OnActiveLocationMessageReceived relies on that to announce changes it made to the
            // existing ad.
            set
            {
                _advertisement480X80 = value;     
                RaisePropertyChanged("Advertisement480X80");
            }
        }

        protected bool IsDeviceGpsEnabled;
        protected ILoggingService LoggingService;
        protected INavigationService NavigationService;
        protected IWeatherDataService WeatherDataService;
        #endregion

        #region ctor
        public CaltetoViewModelBase()
        {
            // In the designer no services are resolved and no messages are registered, so this
            // instance reacts to nothing.
            if (IsInDesignMode)
            {
                return;
            }

            LoggingService = SimpleIoc.Default.GetInstance<ILoggingService>();
            NavigationService = SimpleIoc.Default.GetInstance<INavigationService>();

            // These call the private methods of this class; a derived class that declares methods
            // with the same names with "new" does not replace them.
            InitializeCommands();
            InitializeMessenger();
        }

        #endregion

        #region Setup
        public virtual void Initialize()
        {
            SetupAdUnits();
            // Assigned to the field, so no change notification is raised here. The ad has no
            // partner code or language until a settings message arrives.
            _advertisement480X80 = new AdvertisementModel(Models.Types.AdvertisementSizesType.Size480X80)
                {
                    ApplicationID = AdApplicationID,
                    AdUnitID = AdUnitId480X480,
                    ImageAddress = @"Assets\Ads\en\Windows8.jpg",
                    Width = 480,
                    Height = 80,
                    ServerUrl = AdUnitServerUrl
                };
            // LoadDmaCobrandingXml is async void, so Initialize returns before the table is
            // loaded. A GetDmaEntry call before then finds DmaMap null and reports not cobranded.
            LoadDmaCobrandingXml();
        }

        private void InitializeCommands()
        {
            OnLocateMeGpsCommand = new RelayCommand(() =>
                {
                    // The command only broadcasts a user-initiated locate request; the code that
                    // registers for LocateMeGpsMessage does the locating.
                    Messenger.Default.Send<LocateMeGpsMessage>(new LocateMeGpsMessage(){LocateMe = true, UserInitiated = true});
                });
        }

        private void InitializeMessenger()
        {
            Messenger.Default.Register<SettingsLoadedMessage>(this, OnSettingsLoadedMessageRecieved);
            Messenger.Default.Register<ActiveLocationMessage>(this, OnActiveLocationMessageReceived);
            Messenger.Default.Register<DmaCobrandedChangeMessage>(this, OnDmaCobrandedChangeMessageRecieved);
            Messenger.Default.Register<IsAttributedMessage>(this, OnIsAttributedMessageReceived);
        }
        #endregion

        #region Commands
        #region Command Properties
        public RelayCommand OnLocateMeGpsCommand { get; set; }
        #endregion
        #endregion

        #region Messages
        protected virtual void OnSettingsLoadedMessageRecieved(SettingsLoadedMessage settingsLoadedMessage)
        {
            // The whole ad object is replaced through the property, so bindings update. Location
            // fields set on the previous ad are lost until the next active-location message.
            Settings = settingsLoadedMessage.Settings;
            SetupAdUnits();
            Advertisement480X80 = new AdvertisementModel(Models.Types.AdvertisementSizesType.Size480X80)
            {
                ApplicationID = AdApplicationID,
                AdUnitID = AdUnitId480X480,
                ImageAddress = @"Assets\Ads\en\Windows8.jpg",
                Width = 480,
                Height = 80,
                ServerUrl = AdUnitServerUrl,
                PartnerCode = Settings.PartnerCode,
                Language = Settings.Language.IsoCode
            };

            // A two-letter code is joined with itself: "en" becomes "en-en". Longer codes such as
            // "en-US" pass unchanged.
            if (Advertisement480X80.Language.Length == 2)
            {
                Advertisement480X80.Language = Advertisement480X80.Language + "-" + Settings.Language.IsoCode;
            }
        }

        /// <summary>
        /// Does nothing until an ad exists. With both GPS and follow-me enabled it waits for a
        /// device fix and tags the ad "physical"; otherwise it copies the coordinates of the
        /// message's location and tags it "weather".
        /// </summary>
        protected virtual async void OnActiveLocationMessageReceived(ActiveLocationMessage activeLocationMessage)
        {
            var adLocation = activeLocationMessage.ActiveLocation;
            if (_advertisement480X80 != null)
            {
              if (Settings.IsGpsEnabled && Settings.IsFollowMeEnabled)
                {
                    CancellationTokenSource _cts;
                    CancellationToken ct;

                    _cts = new CancellationTokenSource();
                    ct = _cts.Token;

                    var geolocator = new Geolocator();
                    // The token is never cancelled, so this waits until the geolocator returns or
                    // fails; without a fix (location off on the phone) the ad is left as it was.
                    Geoposition position;
                    try
                    {
                        position = await geolocator.GetGeopositionAsync().AsTask(ct);
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    _advertisement480X80.LocationType = "physical";
                    // InvariantCulture keeps a dot as the decimal separator whatever the phone's
                    // locale, so 47.6 is never written as "47,6".
                    _advertisement480X80.LocationLat = position.Coordinate.Latitude.ToString(CultureInfo.InvariantCulture);
                    _advertisement480X80.LocationLon = position.Coordinate.Longitude.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    _advertisement480X80.LocationType = "weather";
                    _advertisement480X80.LocationLat = adLocation.Latitude;
                    _advertisement480X80.LocationLon = adLocation.Longitude;
                }
                _advertisement480X80.Location = adLocation;
                // Re-assigning the same object goes through the always-raising setter, which tells
                // bindings that the ad's location fields changed.
                Advertisement480X80 = _advertisement480X80;
            }
        }

        protected virtual void OnDmaCobrandedChangeMessageRecieved(DmaCobrandedChangeMessage dmaCobrandedChangeMessage)
        {
            // The entry is compared by reference, so the fresh DmaEntry sent with each
            // not-cobranded result always raises DmaCobranding.
            IsDmaCobranded = dmaCobrandedChangeMessage.IsCoBranded;
            DmaCobranding = dmaCobrandedChangeMessage.DmaEntry;
        }

        private void OnIsAttributedMessageReceived(IsAttributedMessage isAttributedMessage)
        {
            IsAttributed = isAttributedMessage.IsAttributed;
        }

        #endregion

        #region Other Methods    
 
        /// <summary>
        /// Loading is skipped while the list is non-empty, so an empty file or a failed read means
        /// the load is attempted again on the next Initialize. A duplicate MarketID makes Add
        /// throw. The catch then nulls DmaMap while the list stays filled, so later calls return
        /// early and lookups keep reporting not cobranded.
        /// </summary>
        private static async void LoadDmaCobrandingXml()
        {
            try
            {
                if (CobrandingDmaEntries != null && CobrandingDmaEntries.Count > 0)
                {
                    return;
                }
                // This obtains the app installation folder "Assets\Data" xml file
                // All files in installation folder are read-only
                StorageFile file = await Package.Current.InstalledLocation.GetFileAsync(@"Assets\Data\CobrandingDmaCache.xml");
                // Read the file content into a reader
                using (Stream stream = await file.OpenStreamForReadAsync())
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    // The XML has to be in DataContractSerializer format for List<DmaEntry>.
                    DataContractSerializer ser = new DataContractSerializer(typeof(List<DmaEntry>));
                    CobrandingDmaEntries = (List<DmaEntry>)ser.ReadObject(reader);
                    DmaMap = new Dictionary<int, DmaEntry>();
                    foreach (var dmag in CobrandingDmaEntries)
                    {
                        DmaMap.Add(dmag.MarketID, dmag);
                    }
                }
            }
            catch (Exception)
            {
                DmaMap = null;
            }
        }

        protected void GetDmaEntry(string dmaId)
        {
            // "501" looks up market 501. An empty id or a market missing from the map gives the
            // not-cobranded branch. A null id converts to 0 and looks up market 0, and a
            // non-numeric id makes Convert.ToInt32 throw FormatException.
            if (DmaMap != null && dmaId != "" && DmaMap.ContainsKey(Convert.ToInt32(dmaId)))
            {
                Messenger.Default.Send<DmaCobrandedChangeMessage>(new DmaCobrandedChangeMessage()
                {
                    IsCoBranded = true,
                    DmaEntry = DmaMap[Convert.ToInt32(dmaId)]
                });
            }
            else
            {
                // Sends an empty DmaEntry rather than null, so handlers always receive an entry to
                // bind.
                Messenger.Default.Send<DmaCobrandedChangeMessage>(new DmaCobrandedChangeMessage()
                {
                    IsCoBranded = false,
                    DmaEntry = new DmaEntry()
                });
            }
        }

        /// <summary>
        /// Called before each ad construction, so both Initialize and the settings handler read
        /// these identifiers.
        /// </summary>
        private void SetupAdUnits()
        {
            //Advertisement Setup
            AdApplicationID = "YOUR_AD_APPLICATION_ID";
            AdUnitId480X480 = "YOUR_AD_UNIT_ID";
            AdUnitServerUrl = "http://adserver.example/upsteed/wap/adrequest";
        }

        /// <summary>
        /// Returns true when the device reports a network. Otherwise it shows a network error
        /// prompt each time, if an IDialogService is resolved, and returns false.
        /// </summary>
        protected bool IsNetworkAvailable()
        {
            if (DeviceNetworkInformation.IsNetworkAvailable)
            {
                return true;
            }
            var dialogService = SimpleIoc.Default.GetInstance<IDialogService>();
            if (dialogService != null)
            {
                dialogService.ShowErrorPrompt("Network Connection Error");
            }
            return false;
        }
        #endregion
    } // EOC
}
