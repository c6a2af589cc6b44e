/*
 * Two density levels, and an unset field reads as Low (0).
 */
namespace GarroTo.Windows.Models.Types
{
    public enum DataDensityType
    {
        Low,
        High
    }
}
