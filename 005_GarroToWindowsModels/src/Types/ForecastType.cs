/*
 * NotSet has the value 2, so an unassigned field reads as Daily (0).
 */
namespace GarroTo.Windows.Models.Types
{
    public enum ForecastType
    {
        Daily,
        Hourly,
        NotSet
    }
}
