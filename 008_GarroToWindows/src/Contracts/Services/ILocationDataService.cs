/*
 * Declares the location lookups the app awaits, each returning an observable collection of
 * LocationModel: by autocomplete text, by full text, by coordinates or by location key.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Contracts.Services
{
    /// <summary>
    /// Finds locations by text, by latitude and longitude, or by key.
    /// </summary>
    public interface ILocationDataService
    {
        /// <summary>
        /// No lookup takes a language, so the language is service state set here before lookups.
        /// </summary>
        void SetLanguageCode(string languageCode);
        Task<ObservableCollection<LocationModel>> GetLocationsByAutoCompleteText(string query);
        Task<ObservableCollection<LocationModel>> GetLocationsByText(string query);
        Task<ObservableCollection<LocationModel>> GetLocationsByLatLon(double latitude, double longitude);
        Task<ObservableCollection<LocationModel>> GetLocationsByLocationKey(string key);
    }
}
