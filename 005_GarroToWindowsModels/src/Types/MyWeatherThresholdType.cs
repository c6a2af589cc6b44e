/*
 * Eight threshold kinds, numbered 0 to 7 in declaration order, with Temperature first.
 */
namespace GarroTo.Windows.Models.Types
{
    public enum MyWeatherThresholdType
    {
        Temperature = 0,
        RealFeel,
        WindSpeed,
        CloudCover,
        Rain,
        Snow,
        Ice,
        Thunderstorms
    }
}
