/*
 * Declares the location view model's locating flag and an awaited add of a point and address.
 */
using System.Threading.Tasks;

namespace GarroTo.Windows.Contracts.ViewModels
{
    public interface ILocationViewModel
    {
        bool GetIsLocating();
        Task<bool> AddLocation(double latitude, double longitude, string address);
    }
}
