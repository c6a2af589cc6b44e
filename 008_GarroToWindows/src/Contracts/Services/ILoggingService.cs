/*
 * Declares a single logging call whose level defaults to Information.
 */
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Contracts.Services
{
    public interface ILoggingService
    {
        void LogMessage(string message, LoggingLevel level = LoggingLevel.Information);
    }
}
