using GarroTo.Windows.Models;

namespace GarroTo.Windows.Contracts.Services
{
    /// <summary>
    /// Registers the phone for toast notifications of a location, and unregisters it.
    /// </summary>
    public interface IPushNotificationService
    {
        void Initialize();
        void RegisterChannelUriWithService(LocationModel homeLocation);
        void UnregisterChannelUriWithService();
    }
}
