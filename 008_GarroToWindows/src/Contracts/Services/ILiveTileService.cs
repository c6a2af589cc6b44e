using GarroTo.Windows.Models;

namespace GarroTo.Windows.Contracts.Services
{
    /// <summary>
    /// Pins, updates and removes the live tiles, and schedules the agent that refreshes them.
    /// </summary>
    public interface ILiveTileService
    {
        void Update(bool isLiveTileEnabled);
        void PinTile(LocationModel location, bool isLiveTile);
        bool DeletePinnedTile(LocationModel location);
        bool GetIsPinned(LocationModel location);
        void StartPeriodicAgent();
        void StopPeriodicAgent();
        void ResetPeriodicAgent();
    }
}
