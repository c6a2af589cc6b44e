/*
 * Carries an observable LocationModel collection that is null unless assigned; it has the same
 * shape as LocationsLoadedWithWeatherDataMessage.
 */
using System.Collections.ObjectModel;
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Messages
{
    public class LocationsLoadedMessage
    {
        public ObservableCollection<LocationModel> Locations { get; set; }
    }
}
