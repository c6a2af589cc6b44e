/*
 * Has the same shape as LocationsLoadedMessage: one observable LocationModel collection, null
 * until set.
 */
using System.Collections.ObjectModel;
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Messages
{
    public class LocationsLoadedWithWeatherDataMessage
    {
        public ObservableCollection<LocationModel> Locations { get; set; }
    }
}
