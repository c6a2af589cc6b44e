/*
 * Supplies fixed map values behind the same IMapsViewModel contract, with no service calls,
 * messaging or tile layers. The constructor sets every value the view reads first, and the setters
 * only store and raise change notifications.
 */
using System.Device.Location;

using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using System.Collections.ObjectModel;

namespace GarroTo.Windows.Phone.ViewModels
{
    /// <summary>
    /// TileLayers is never assigned here, so it stays null unless someone sets it.
    /// </summary>
    public class MapsViewModelDesign : CaltetoViewModelBase, IMapsViewModel
    {
        private int _zoomLevel;
        private MapTileBaseType _mapTileBase;
        private GeoCoordinate _mapCenter;
        private ObservableCollection<MapTileLayer> _tileLayers;
        private string _baseMapUrl;
        private string _mapOverlayUrl;
        private bool _isKeyActive;
        private bool _isRadarKeyActive;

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

        /// <summary>
        /// Only this setter and the two URL setters skip unchanged values; the others always raise.
        /// </summary>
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

        public ObservableCollection<MapTileLayer> TileLayers
        {
            get { return _tileLayers; }

            set
            {
                _tileLayers = value;
                RaisePropertyChanged(() => TileLayers);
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

        public MapsViewModelDesign()
        {
            ZoomLevel = 8;
            // Fixed center coordinate; nothing here loads a location or fetches frames.
            MapCenter = new GeoCoordinate(40.79, -77.86);
            MapTileBase = MapTileBaseType.Road;
            IsKeyActive = true;
            IsRadarKeyActive = false;

            // A complete tile address in the format MapsViewModel.GetBaseMapUrl builds, so no quad
            // key is computed here.
            BaseMapUrl = "http://ecn.t3.tiles.virtualearth.net/tiles/r02123003.jpeg?g=668&stl=H";
        }

        /// <summary>
        /// Perform routines upon initialization.
        /// </summary>
        public override void Initialize()
        {
            // Does nothing beyond the base class; every value is already set in the constructor.
            base.Initialize();
        }

        #region Private Methods

        /// <summary>
        /// Neither this nor InitializeMessenger is called, and both are empty, so this class never
        /// registers for location messages.
        /// </summary>
        private void InitializeCommands()
        {            
        }

        private void InitializeMessenger()
        {            
        }

        #endregion Private Methods
    }
}
