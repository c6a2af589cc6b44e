using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Contracts.Services
{
    /// <summary>
    /// Street address of a point, and places that match an address.
    /// </summary>
    public interface IGeoCodeService
    {
        Task<string> GetStreetAddressAsync(string latLonPair);
        Task<ObservableCollection<ResourceSet>> GetLocationsFromQueryAsync(string query);
    }
}
