/*
 * Five kinds numbered 1 to 5, with None (0) as the default.
 */
namespace GarroTo.Windows.Models.Types
{
    public enum MyWeatherType
    {
        None = 0,
        OutdoorFitness,
        DIY,
        Travel,
        Respiratory,
        FishingAndGame
    }
}
