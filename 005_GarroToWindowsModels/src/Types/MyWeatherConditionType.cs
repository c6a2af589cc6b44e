/*
 * Ranks a condition from LowerPoor (1) up to Excellent (5), with Undefined as 0.
 */
namespace GarroTo.Windows.Models.Types
{
    public enum MyWeatherConditionType
    {
        Undefined = 0,
        LowerPoor,
        UpperPoor,
        LowerFair,
        UpperFair,
        Excellent
    }
}
