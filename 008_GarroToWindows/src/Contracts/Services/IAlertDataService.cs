using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Contracts.Services
{
    /// <summary>
    /// The active alerts of a location.
    /// </summary>
    public interface IAlertDataService
    {
        Task<ObservableCollection<AlertModel>> GetLocationAlerts(string locationKey);
    }
}
