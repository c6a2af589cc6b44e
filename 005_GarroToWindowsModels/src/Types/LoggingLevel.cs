/*
 * Orders severity from Verbose (0) to Critical (4), and adds Debug, Info and Normal as aliases.
 */
namespace GarroTo.Windows.Models.Types
{
    public enum LoggingLevel
    {
        Verbose = 0,
        Information,
        Warning,
        Error,
        Critical,
        Debug = Verbose,
        Info = Information,
        Normal = Information
    }
}
