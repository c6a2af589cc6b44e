/*
 * Drives a weather map view for the active location: it picks radar and satellite tile layers by
 * country code, fetches a frame list from IMapTileService, and turns the newest frames (at most
 * five) into half-transparent tile layers with matching local time labels. Control enters through
 * OnActiveLocationMessageReceived, which the constructor registers with the MvvmLight messenger,
 * and through SetRadarActive or SetSatelliteActive, which all end in GetMapDefinition.
 * GetMapDefinition rebuilds TileLayers and _frameTimes together, so index i in one matches index i
 * in the other. It then builds a base-map quad key URL and an overlay URL from the location's
 * coordinates with the static Web Mercator helpers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Device.Location;
using System.Linq;
using System.Text;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;

namespace GarroTo.Windows.Phone.ViewModels
{
    public class MapsViewModel : CaltetoViewModelBase, IMapsViewModel
    {
        /// <summary>
        /// Latitude limits where the Web Mercator map is square; LatLongToTileXY clips to them,
        /// because the log in its y formula grows without bound toward the poles.
        /// </summary>
        private const double MinLatitude = -85.05112878;
        private const double MaxLatitude = 85.05112878;
        private const double MinLongitude = -180;
        private const double MaxLongitude = 180;
        /// <summary>
        /// Caps how many of the newest frames GetMapDefinition turns into tile layers.
        /// </summary>
        private const int MaxNumberOfFrames = 5;

        private bool _isInitialized;

        private LocationModel _activeLocation;
        private GeoCoordinate _mapCenter;
        private string _baseMapUrl;
        private string _mapOverlayUrl;
        private bool _hasRadarSupport;
        /// <summary>
        /// Set per country by GetSupportedTileLayers; the MapTileLayer setter uses these two to
        /// turn a generic Radar or Satellite value into the concrete layer for the location.
        /// </summary>
        private MapTileLayerType _supportedRadarMapTileLayerType;
        private MapTileLayerType _supportedSatelliteMapTileLayerType;
        private bool _isKeyActive;
        private bool _isRadarKeyActive;
        private int _zoomLevel;
        private MapTileBaseType _mapTileBase;
        private MapTileLayerType _mapTileLayer;
        private ObservableCollection<MapTileLayer> _tileLayers;
        private int _numberOfFrames;
        /// <summary>
        /// Display times parallel to TileLayers: entry i is the local time label for TileLayers[i],
        /// and FrameNumber indexes into it.
        /// </summary>
        private List<string> _frameTimes;
        private string _frameTime;
        private int _frameNumber;
        private bool _isLoading;

        private IMapTileService _mapTileService;

        public LocationModel ActiveLocation
        {
            get { return _activeLocation; }
            set
            {
                if (_activeLocation == value)
                    return;

                _activeLocation = value;
                RaisePropertyChanged(() => ActiveLocation);
            }
        }

        public GeoCoordinate MapCenter
        {
            get { return _mapCenter; }
            set
            {
                if (_mapCenter == value)
                    return;

                _mapCenter = value;
                RaisePropertyChanged(() => MapCenter);
            }
        }

        public string BaseMapUrl
        {
            get { return _baseMapUrl; }
            set
            {
                if (_baseMapUrl == value)
                    return;

                _baseMapUrl = value;
                RaisePropertyChanged(() => BaseMapUrl);
            }
        }

        public string MapOverlayUrl
        {
            get { return _mapOverlayUrl; }
            set
            {
                if (_mapOverlayUrl == value)
                    return;

                _mapOverlayUrl = value;
                RaisePropertyChanged(() => MapOverlayUrl);
            }
        }

        public bool HasRadarSupport
        {
            get { return _hasRadarSupport; }
            set
            {
                if (_hasRadarSupport == value)
                    return;

                _hasRadarSupport = value;
                RaisePropertyChanged(() => HasRadarSupport);
            }
        }

        /// <summary>
        /// Unlike the guarded setters above, this one and the setters below raise PropertyChanged
        /// even when the value does not change.
        /// </summary>
        public bool IsKeyActive
        {
            get { return _isKeyActive; }
            set
            {
                _isKeyActive = value;
                RaisePropertyChanged(() => IsKeyActive);
            }
        }

        public bool IsRadarKeyActive
        {
            get { return _isRadarKeyActive; }
            set
            {
                _isRadarKeyActive = value;
                RaisePropertyChanged(() => IsRadarKeyActive);
            }
        }

        public int ZoomLevel
        {
            get { return _zoomLevel; }
            set
            {
                _zoomLevel = value;
                RaisePropertyChanged(() => ZoomLevel);
            }
        }

        public MapTileBaseType MapTileBase
        {
            get { return _mapTileBase; }
            set
            {
                _mapTileBase = value;
                RaisePropertyChanged("MapTileBase");
            }
        }

        public MapTileLayerType MapTileLayer
        {
            get { return _mapTileLayer; }

            set
            {
                // Translates generic values by enum name. For a US location, setting Satellite
                // stores ChannelVisible; for Canada, setting Radar stores CanadianRadar. Any other
                // value, including the concrete ones, is stored as given.
                switch (value.ToString())
                {
                    case "Radar":
                        value = _supportedRadarMapTileLayerType;
                        break;

                    case "Satellite":
                        value = _supportedSatelliteMapTileLayerType;
                        break;

                    default:
                        break;
                }

                // The equality check runs after translation, so setting Radar while the stored
                // value is already the location's radar type raises nothing.
                if (_mapTileLayer == value)
                    return;

                _mapTileLayer = value;
                RaisePropertyChanged(() => MapTileLayer);
            }
        }

        public ObservableCollection<MapTileLayer> TileLayers
        {
            get { return _tileLayers; }

            set
            {
                _tileLayers = value;
                RaisePropertyChanged(() => TileLayers);
            }
        }

        public int NumberOfFrames
        {
            get { return _numberOfFrames; }

            set
            {
                _numberOfFrames = value;
                RaisePropertyChanged(() => NumberOfFrames);
            }
        }

        public string FrameTime
        {
            get { return _frameTime; }

            set
            {
                _frameTime = value;
                RaisePropertyChanged(() => FrameTime);
            }
        }

        public int FrameNumber
        {
            get { return _frameNumber; }

            set
            {
                _frameNumber = value;
                RaisePropertyChanged(() => FrameNumber);

                // Keeps FrameTime in step with the frame index. _frameTimes must exist and hold an
                // entry at this index, or the List indexer throws.
                this.FrameTime = _frameTimes[FrameNumber];
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (_isLoading == value)
                    return;

                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        /// <summary>
        /// Registers for location messages at construction, so a location can arrive before
        /// Initialize runs.
        /// </summary>
        public MapsViewModel()
        {
            _isInitialized = false;
            InitializeCommands();
            InitializeMessenger();
        }

        #region Public Methods

        /// <summary>
        /// Perform routines upon initialization.
        /// </summary>
        public override void Initialize()
        {
            // Runs once. ActiveLocation must be set before this call, because
            // GetSupportedTileLayers reads its CountryCode.
            if (_isInitialized)
                return;

            LoggingService.LogMessage("MapsViewModel initializing...", LoggingLevel.Info);

            base.Initialize();

            IsLoading = true;

            IsKeyActive = true;
            ZoomLevel = 8;
            
            // Must run before the layer is chosen, because GetDefaultLayer and the MapTileLayer
            // setter read the supported types it sets.
            GetSupportedTileLayers();

            this.MapTileBase = MapTileBaseType.Road;
            this.MapTileLayer = GetDefaultLayer();
            // Worked out after MapTileLayer is set, so it reflects the layer actually chosen.
            this.IsRadarKeyActive = this.IsActiveMapTileLayerRadarType();

            // The service and the collections are created lazily here and in
            // OnActiveLocationMessageReceived, whichever runs first; neither call fetches data in
            // Initialize.
            if (_mapTileService == null)
            {
                _mapTileService = SimpleIoc.Default.GetInstance<IMapTileService>();
            }

            if (_tileLayers == null)
            {
                _tileLayers = new ObservableCollection<MapTileLayer>();
            }

            if (_frameTimes == null)
            {
                _frameTimes = new List<string>();
            }

            _isInitialized = true;

            IsLoading = false;

            LoggingService.LogMessage("MapsViewModel initialized.", LoggingLevel.Info);
        }

        public void SetRadarActive()
        {
            // The setter leaves the radar type unchanged; GetMapDefinition then receives the
            // stored value, which is None for countries without radar.
            this.MapTileLayer = _supportedRadarMapTileLayerType;
            // get data
            GetMapDefinition(_mapTileLayer);
        }

        public void SetSatelliteActive()
        {
            this.MapTileLayer = _supportedSatelliteMapTileLayerType;
            // get data
            GetMapDefinition(_mapTileLayer);
        }

        /// <summary>
        /// async void, so callers cannot await it and exceptions are not returned to them. If the
        /// network is down, or the definition is null or has no frames, nothing changes but
        /// IsLoading, which is cleared on every path.
        /// </summary>
        private async void GetMapDefinition(MapTileLayerType mapLayerType)
        {
            if (IsNetworkAvailable())
            {
                MapDefinition mapDefinition = await _mapTileService.GetCaltetoTileFrameXml(mapLayerType);
                if (mapDefinition != null)
                {
                    // NumberOfFrames is raised even when the definition has no frames, in which
                    // case it becomes 0 and nothing else changes.
                    int frames = mapDefinition.Frames.Count();
                    NumberOfFrames = Math.Min(MaxNumberOfFrames, frames);

                    if (NumberOfFrames != 0)
                    {
                        // Empties the existing collection item by item instead of replacing it, so
                        // anything bound to TileLayers keeps the same instance.
                        while (TileLayers.Count > 0)
                            TileLayers.RemoveAt(0);

                        _frameTimes.Clear();

                        // Only the last two path segments of the definition URL are used, as the
                        // map type and the layer name in each tile address.
                        string[] urlParts = mapDefinition.Url.Split('/');
                        var numOfParts = urlParts.Count();
                        var mapType = urlParts[numOfParts - 2];
                        var mapTileLayer = urlParts[numOfParts - 1];

                        // Takes the newest frames. With 8 frames, NumberOfFrames is 5, i runs 3 to
                        // 7, and only i = 7 (the newest) is visible.
                        for (int i = (frames - NumberOfFrames); i < frames; i++)
                        {
                            var tileLayer = new MapTileLayer()
                            {
                                FillMissingTiles = true,
                                MaxZoomLevel = 20,
                                MinZoomLevel = 1,
                                Opacity = 0.5,
                                TileSource = "http://maptiles.tileprovider.example/tiles/" + mapType + "/" + mapTileLayer + "/" + mapDefinition.Frames[i] + "/{0}/{1}_{2}.png",
                                Visible = (i + 1) == frames,
                                ZIndex = 0
                            };

                            _frameTimes.Add(GetLocalizedTimeStamp(mapDefinition.Frames[i]));

                            TileLayers.Add(tileLayer);
                        }

                        // The last index is the newest frame, the same one made visible in the
                        // loop above.
                        this.FrameNumber = (NumberOfFrames - 1);

                        // set frame time to the time associated with the frame number for this view
                        this.FrameTime = _frameTimes[this.FrameNumber];

                        // Only the Canadian radar layer gets an attribution image; every other
                        // layer clears it.
                        if (mapLayerType == MapTileLayerType.CanadianRadar)
                        {
                            this.IsTileLayerAttributed = true;
                            this.TileLayerBrandingImage = "/Assets/App/Branding_Logo/canadian-radar.jpg";
                        }
                        else
                        {
                            this.IsTileLayerAttributed = false;
                            this.TileLayerBrandingImage = "";
                        }

                        GetBaseMapUrl();

                        GetOverlayUrl(mapDefinition);

                        this.UpdatedAt = DateTime.Now.ToString("h:mm tt");

                        // Written last, so the new layer type is reported only after the layers
                        // and URLs are in place.
                        this.MapTileLayer = mapLayerType;
                    }
                }
            }
            // Runs on every path, including no network, a null definition or zero frames.
            this.IsLoading = false;
        }

        private bool IsActiveMapTileLayerRadarType()
        {
            return (_mapTileLayer == MapTileLayerType.Radar
                    || _mapTileLayer == MapTileLayerType.CanadianRadar
                    || _mapTileLayer == MapTileLayerType.JapanRadar
                    || _mapTileLayer == MapTileLayerType.NordicRadar
                    || _mapTileLayer == MapTileLayerType.EuropeRadar);
        }

        /// <summary>
        /// Maps the location's country code to the radar and satellite layer types. Only the US
        /// uses ChannelVisible instead of Satellite. In the default case _mapTileLayer is written
        /// directly, bypassing the setter, so no change is raised for it.
        /// </summary>
        private void GetSupportedTileLayers()
        {
            switch (ActiveLocation.CountryCode)
            {
                case "GB": // United Kingdom
                case "IE": // Ireland
                case "DE": // Germany
                case "FR": // France
                case "BE": // Belgium
                case "NL": // Netherlands
                case "IT": // Italy
                case "CZ": // Czech Republic
                case "AT": // Austria
                case "CH": // Switzerland
                case "IM": // Isle of Man
                case "LU": // Luxembourg
                case "LI": // Liechtenstein
                    this.HasRadarSupport = true;
                    _supportedRadarMapTileLayerType = MapTileLayerType.EuropeRadar;
                    _supportedSatelliteMapTileLayerType = MapTileLayerType.Satellite;
                    break;

                case "NO": // Norway
                case "SE": // Sweden
                case "FI": // Finland
                case "DK": // Denmark
                case "EE": // Estonia
                case "LV": // Latvia
                    this.HasRadarSupport = true;
                    _supportedRadarMapTileLayerType = MapTileLayerType.NordicRadar;
                    _supportedSatelliteMapTileLayerType = MapTileLayerType.Satellite;
                    break;

                case "CA": // Canada
                    this.HasRadarSupport = true;
                    _supportedRadarMapTileLayerType = MapTileLayerType.CanadianRadar;
                    _supportedSatelliteMapTileLayerType = MapTileLayerType.Satellite;
                    break;

                case "JP": // Japan
                    this.HasRadarSupport = true;
                    _supportedRadarMapTileLayerType = MapTileLayerType.JapanRadar;
                    _supportedSatelliteMapTileLayerType = MapTileLayerType.Satellite;
                    break;

                case "US": // United States
                    this.HasRadarSupport = true;
                    _supportedRadarMapTileLayerType = MapTileLayerType.Radar;
                    _supportedSatelliteMapTileLayerType = MapTileLayerType.ChannelVisible;
                    break;

                default:
                    // no radar support for active locations in other countries
                    this.HasRadarSupport = false;
                    this.IsRadarKeyActive = false;
                    _mapTileLayer = MapTileLayerType.None;
                    _supportedRadarMapTileLayerType = MapTileLayerType.None;
                    _supportedSatelliteMapTileLayerType = MapTileLayerType.Satellite;
                    break;
            }
        }

        /// <summary>
        /// With no radar support this sets MapTileLayer to None and returns the satellite type;
        /// otherwise it returns the radar type, so radar is the default wherever it exists.
        /// </summary>
        private MapTileLayerType GetDefaultLayer()
        {
            if (_supportedRadarMapTileLayerType == MapTileLayerType.None)
            {
                this.MapTileLayer = _supportedRadarMapTileLayerType;
                return _supportedSatelliteMapTileLayerType;
            }
            else
                return _supportedRadarMapTileLayerType;
        }

        /// <summary>
        /// The single placeholder takes the quad key from GetQuadKey.
        /// </summary>
        public static readonly string BasemapQuadkeyFormatString = "http://ecn.t3.tiles.virtualearth.net/tiles/r{0}.jpeg?g=668&stl=H";

        private void GetBaseMapUrl()
        {
            string quadKey = GetQuadKey();
            this.BaseMapUrl = string.Format(BasemapQuadkeyFormatString, quadKey);
        }

        /// <summary>
        /// Placeholders: layer type, layer name from the URL, frame, zoom, tile X, tile Y.
        /// </summary>
        public static readonly string OverlayFormatString = "http://maptiles.tileprovider.example/tiles/{0}/{1}/{2}/{3}/{4}_{5}.png";

        private void GetOverlayUrl(MapDefinition mapDefinition)
        {
            int tilex, tiley;

            // Parsing with the invariant culture needs dot decimals;
            // OnActiveLocationMessageReceived rewrites commas to dots before this runs.
            double latitude = Convert.ToDouble(_activeLocation.Latitude, System.Globalization.CultureInfo.InvariantCulture);
            double longitude = Convert.ToDouble(_activeLocation.Longitude, System.Globalization.CultureInfo.InvariantCulture);
            LatLongToTileXY(latitude, longitude, ZoomLevel, out tilex, out tiley);

            var numOfFrames = mapDefinition.Frames.Count();
            // Uses the newest frame of the whole definition, which is the frame shown by the
            // visible tile layer.
            var frame = mapDefinition.Frames[(numOfFrames - 1)];
            var urlParts = mapDefinition.Url.Split('/');
            var numOfParts = urlParts.Count();
            var mapTileLayer = urlParts[numOfParts - 1];

            // {0} gets the MapTileLayer enum value as text, while the tile layers built in
            // GetMapDefinition use the URL's map type segment there.
            this.MapOverlayUrl = string.Format(OverlayFormatString, MapTileLayer, mapTileLayer, frame, ZoomLevel, tilex, tiley);
        }

        private string GetQuadKey()
        {
            double latitude = Convert.ToDouble(_activeLocation.Latitude, System.Globalization.CultureInfo.InvariantCulture);
            double longitude = Convert.ToDouble(_activeLocation.Longitude, System.Globalization.CultureInfo.InvariantCulture);
            return LatLongToQuadKey(latitude, longitude, ZoomLevel);
        }

        /// <summary>
        /// The first four characters must be digits in HHmm form, or Substring or Parse throws. A
        /// fixed date is prepended only so the string parses; the output shows the time alone.
        /// </summary>
        private string GetLocalizedTimeStamp(string timeString)
        {
            string hours = timeString.Substring(0, 2);
            string mins = timeString.Substring(2, 2);
            string myDateTimeString = "8/15/2013 " + hours + ":" + mins;
           
            DateTime timeStamp = DateTime.Parse(myDateTimeString, System.Globalization.CultureInfo.InvariantCulture);
            // Shifts from the frame's time to the location's. "1430" with offset -5 gives 9:30 AM;
            // "0200" with -5 gives 9:00 PM, and the change of day is not shown.
            timeStamp = timeStamp.AddHours(this.ActiveLocation.GmtOffSet);
            
            return timeStamp.ToString("h:mm tt");
        }

        #endregion Public Methods

        #region Static Methods

        /// <summary>
        ///  Convert a latitude level of detail (zoom) to a quadkey.
        /// </summary>
        public static string LatLongToQuadKey(double latitude, double longitude, int levelOfDetail)
        {
            // Example at level 8 for latitude 0, longitude 0: tile (128, 128), giving quad key
            // "30000000".
            int tileX, tileY;
            LatLongToTileXY(latitude, longitude, levelOfDetail, out tileX, out tileY);
            return TileXYToQuadKey(tileX, tileY, levelOfDetail);
        }

        /// <summary>
        /// Convert a latitude/longitude/level of detail (zoom) to a tile.
        /// </summary>
        public static void LatLongToTileXY(double latitude, double longitude, int levelOfDetail, out int tileX, out int tileY)
        {
            // Clipping keeps the log finite: at ±90 degrees sinLatitude is ±1 and the division
            // goes to zero or infinity.
            latitude = Clip(latitude, MinLatitude, MaxLatitude);
            longitude = Clip(longitude, MinLongitude, MaxLongitude);

            // x and y are fractions of the map from 0 to 1; at latitude 0 and longitude 0 both are
            // 0.5.
            double x = (longitude + 180) / 360;
            double sinLatitude = Math.Sin(latitude * Math.PI / 180);
            double y = 0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI);

            int pixelX, pixelY;

            // Level 8 gives 65536 pixels per side, so the example point lands at pixel 32768.5,
            // truncated to 32768.
            uint mapSize = MapSize(levelOfDetail);

            // Web Mercator

            pixelX = (int)Clip(x * mapSize + 0.5, 0, mapSize - 1);
            // The upper clip to mapSize - 1 keeps longitude 180 or the southern limit on the last
            // pixel instead of one past the edge.
            pixelY = (int)Clip(y * mapSize + 0.5, 0, mapSize - 1);

            PixelXYToTileXY(pixelX, pixelY, out tileX, out tileY);
        }

        /// <summary>
        /// Converts tile XY coordinates into a QuadKey at a specified level of detail.
        /// </summary>
        /// <param name="tileX">Tile X coordinate.</param>
        /// <param name="tileY">Tile Y coordinate.</param>
        /// <param name="levelOfDetail">Level of detail, from 1 (lowest detail) to 23 (highest detail).</param>
        /// <returns>A string containing the QuadKey.</returns>
        public static string TileXYToQuadKey(int tileX, int tileY, int levelOfDetail)
        {
            StringBuilder quadKey = new StringBuilder();
            // Emits one digit per level, from the highest bit down: X adds 1 and Y adds 2. For
            // (128, 128) at level 8, bit 128 is set in both, giving '3', and the seven lower bits
            // give '0'.
            for (int i = levelOfDetail; i > 0; i--)
            {
                char digit = '0';
                int mask = 1 << (i - 1);
                if ((tileX & mask) != 0)
                {
                    digit++;
                }
                if ((tileY & mask) != 0)
                {
                    digit++;
                    digit++;
                }
                quadKey.Append(digit);
            }
            return quadKey.ToString();
        }

        /// <summary>
        /// Determines the map width and height (in pixels) at a specified level
        /// of detail
        /// </summary>
        /// <param name="levelOfDetail">Level of detail, from 1 (lowest detail)
        /// to 23 (highest detail)</param>
        /// <returns>The map width and height in pixels</returns>
        protected static uint MapSize(int levelOfDetail)
        {
            // The shift stays within uint up to level 23 (2^31 pixels); at 24 and above the bits
            // shift out.
            return (uint)256 << levelOfDetail;
        }

        private static double Clip(double n, double minValue, double maxValue)
        {
            // Example: 90 clipped to the latitude limits gives 85.05112878.
            return Math.Min(Math.Max(n, minValue), maxValue);
        }

        /// <summary>
        /// Converts pixel XY coordinates into tile XY coordinates of the tile containing the specified pixel.
        /// </summary>
        /// <param name="pixelX">Pixel X coordinate.</param>
        /// <param name="pixelY">Pixel Y coordinate.</param>
        /// <param name="tileX">Output parameter receiving the tile X coordinate.</param>
        /// <param name="tileY">Output parameter receiving the tile Y coordinate.</param>
        public static void PixelXYToTileXY(int pixelX, int pixelY, out int tileX, out int tileY)
        {
            // Integer division truncates, so 32768 maps to tile 128 and pixels 0 to 255 map to
            // tile 0.
            tileX = pixelX / 256;
            tileY = pixelY / 256;
        }

        #endregion Static Methods

        #region Private Methods

        private void InitializeCommands()
        {
        }

        private void InitializeMessenger()
        {
            // Subscribes this handler to active location messages.
            Messenger.Default.Register<ActiveLocationMessage>(this, OnActiveLocationMessageReceived);
        }

        protected override void OnActiveLocationMessageReceived(ActiveLocationMessage activeLocationMessage)
        {
            base.OnActiveLocationMessageReceived(activeLocationMessage);

            // A location equal by == to the current one is ignored, so a repeated message does not
            // fetch again.
            if (this.ActiveLocation == activeLocationMessage.ActiveLocation)
                return;

            this.ActiveLocation = activeLocationMessage.ActiveLocation;

            // Rewrites the shared model's coordinate strings in place, for example "40,79" to
            // "40.79", so every later invariant-culture parse in this class accepts them.
            if (_activeLocation.Latitude.Contains(","))
                _activeLocation.Latitude = _activeLocation.Latitude.Replace(",", ".");

            if (_activeLocation.Longitude.Contains(","))
                _activeLocation.Longitude = _activeLocation.Longitude.Replace(",", ".");

            double latitude = Convert.ToDouble(_activeLocation.Latitude, System.Globalization.CultureInfo.InvariantCulture);
            double longitude = Convert.ToDouble(_activeLocation.Longitude, System.Globalization.CultureInfo.InvariantCulture);

            this.MapCenter = new GeoCoordinate(latitude, longitude);

            // Repeats the set-up steps of Initialize for the new location but does not set
            // _isInitialized, then starts the fetch.
            IsLoading = true;

            IsKeyActive = true;
            ZoomLevel = 8;

            GetSupportedTileLayers();

            this.MapTileBase = MapTileBaseType.Road;
            this.MapTileLayer = GetDefaultLayer();
            this.IsRadarKeyActive = this.IsActiveMapTileLayerRadarType();

            if (_mapTileService == null)
            {
                _mapTileService = SimpleIoc.Default.GetInstance<IMapTileService>();
            }

            if (_tileLayers == null)
            {
                _tileLayers = new ObservableCollection<MapTileLayer>();
            }

            if (_frameTimes == null)
            {
                _frameTimes = new List<string>();
            }

            // get data
            GetMapDefinition(this.MapTileLayer);
        }

        #endregion
    }
}
