/*
 * Three parameters numbered from 0: Temperature, WindSpeed and Sky.
 */
namespace GarroTo.Windows.Models.Types
{
    public enum MyWeatherParameterType
    {
        Temperature = 0,
        WindSpeed,
        Sky
    }
}
