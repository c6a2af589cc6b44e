/*
 * Carries an observable collection of HourlyModel items, null until a sender sets it.
 */
using System.Collections.ObjectModel;
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Messages
{
    public class HourlyUpdatedTypeMessage
    {
        public ObservableCollection<HourlyModel> Hourly { get; set; }
    }
}
