/*
 * Carries a collection of HalfDayForecastModel items that is null unless assigned; because it is
 * an ObservableCollection, receivers can watch later changes to it.
 */
using System.Collections.ObjectModel;
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Messages
{
    public class HalfDayForecastUpdatedTypeMessage
    {
        public ObservableCollection<HalfDayForecastModel> HalfDayForecasts { get; set; }
    }
}
