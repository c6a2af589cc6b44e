/*
 * Carries one SettingsModel reference, null until assigned, with no validation performed.
 */
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Messages
{
    public class SettingsLoadedMessage
    {
        public SettingsModel Settings { get; set; }
    }
}
