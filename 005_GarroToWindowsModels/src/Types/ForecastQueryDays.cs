/*
 * Forecast query lengths, where SevenDay is 5 and out of day order, and Fifteen equals FifteenDay
 * (3).
 */
namespace GarroTo.Windows.Models.Types
{
    public enum ForecastQueryDays
    {
        OneDay = 0,
        FiveDay = 1,
        TenDay = 2,
        FifteenDay = 3,
        TwentyFiveDay = 4,
        Fifteen = FifteenDay,
        SevenDay = 5
    }
}
