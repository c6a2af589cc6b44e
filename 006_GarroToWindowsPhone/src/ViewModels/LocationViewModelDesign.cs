using System.Threading.Tasks;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;

using GarroTo.Windows.Messages;
using GalaSoft.MvvmLight.Messaging;

namespace GarroTo.Windows.Phone.ViewModels
{
    public class LocationViewModelDesign : CaltetoViewModelBase, ILocationViewModel
    {

        private ObservableCollection<LocationModel> _lastCities;
        public ObservableCollection<LocationModel> LastCities
        {
            get { return _lastCities; }
            set
            {
                // ObservableCollection uses reference equality here, so assigning the same
                // collection raises nothing, while a new collection holding the same items still
                // notifies.
                if (_lastCities == value) return;
                _lastCities = value;
                RaisePropertyChanged("LastCities");
            }
        }

        private ObservableCollection<LocationModel> _savedLocations;
        public ObservableCollection<LocationModel> SavedLocations
        {
            get { return _savedLocations; }
            set
            {
                if (_savedLocations == value) return;
                _savedLocations = value;
                RaisePropertyChanged("SavedLocations");
            }
        }

        private LocationModel _activeLocation;
        public LocationModel ActiveLocation
        {
            get { return _activeLocation; }
            set
            {
                // Because of this guard, assigning the location already held neither notifies nor
                // re-broadcasts the message.
                if (_activeLocation == value) return;
                _activeLocation = value;
                RaisePropertyChanged("ActiveLocation");
                // The notification is raised before the message is sent, so bindings see the new
                // value before message recipients run.
                Messenger.Default.Send(new ActiveLocationMessage
                {
                    ActiveLocation = _activeLocation
                });
            }
        }

        private LocationModel _selectedLocation;
        public LocationModel SelectedLocation
        {
            get { return _selectedLocation; }
            set
            {
                if (_selectedLocation == value) return;
                _selectedLocation = value;
                RaisePropertyChanged("SelectedLocation");
            }
        }

        public LocationViewModelDesign()
        {
            // Must be created before the Add calls further down, which would otherwise hit a null
            // collection.
            LastCities = new ObservableCollection<LocationModel>();


            // The two samples differ on purpose of display: this one is Saved with alerts, the
            // other is Home without them, so both variants appear.
            var loc = new LocationModel
            {
                DisplayName = "State College",
                Nickname = "State College",
                FullName = "State College, PA",
                AdminDisplay = "PA, US",
                CountryCode = "US",
                UpdatedAt = "at 10:00 AM",
                CurrentConditionTemp = "100°",
                CurrentConditionRealFeelTemp = "100°",
                CurrentConditionWeatherCode = 1,
                HasAlerts = true,
                LocationType = LocationType.Saved,
                TempUnit = "F"
            };
            var loc2 = new LocationModel
            {
                DisplayName = "Miami",
                Nickname = "Miami",
                FullName = "Miami, FL",
                AdminDisplay = "FL, US",
                CountryCode = "US",
                UpdatedAt = "at 10:00 AM",
                CurrentConditionTemp = "88°",
                CurrentConditionRealFeelTemp = "95°",
                CurrentConditionWeatherCode = 33,
                LocationType = LocationType.Home,
                TempUnit = "F"
            };
            LastCities.Add(loc);
            LastCities.Add(loc2);
            // The same two instances sit in both lists, so a change to one sample's properties
            // shows in both lists.
            SavedLocations = new ObservableCollection<LocationModel>()
            {
                loc,
                loc2
            };

            


        }

        public RelayCommand OnAddLocationClickedCommand {get; set;}
        public RelayCommand<string> OnPinToStartCommand { get; set; }
        public RelayCommand OnSetHomeLocationCommand { get; set; }
        public LocationModel GetActiveLocation()
        {
            // Null in the designer, since the constructor never sets ActiveLocation.
            return ActiveLocation;
        }

        public bool GetIsLocating()
        {
            // Always false, so no locating indicator is shown.
            return false;
        }

        public async Task<bool> AddLocation(double latitude, double longitude, string address)
        {
            // Ignores all three arguments and reports success without adding anything to either
            // list.
            return true;
        }
    }
}
