/*
 * Defines lock screen access checks, lock screen image updates and resetting of the background
 * agent.
 */
using GarroTo.Windows.Models;
using System.Threading.Tasks;

namespace GarroTo.Windows.Contracts.Services
{
    public interface ILockScreenService
    {
        Task<bool> HasLockScreenAccess();
        void Update(LocationModel location);
        void ResetPeriodicAgent();
    }
}
