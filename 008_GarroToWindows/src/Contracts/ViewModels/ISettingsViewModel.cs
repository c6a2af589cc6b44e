/*
 * Exposes the current settings as a SettingsModel through one method.
 */
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Contracts.ViewModels
{
    public interface ISettingsViewModel
    {
        SettingsModel GetSettings();
    }
}
