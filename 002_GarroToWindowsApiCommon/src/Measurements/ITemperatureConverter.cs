using GarroTo.Windows.Api.Common.Types;

namespace GarroTo.Windows.Api.Common.Measurements
{
    /// <summary>
    /// Defines behavior for temperatrue type conversions. 
    /// </summary>
    public interface ITemperatureConverter
    {
        /// <summary>
        /// Converts the temperature to Fahrenheit.
        /// </summary>
        /// <param name="fValue">The Floating Point value to be converted.</param>
        /// <returns></returns>
        Temperature ToFahrenheit(float? fValue);

        /// <summary>
        /// Converts the temperature to Celsius.
        /// </summary>
        /// <param name="fValue">The value.</param>
        /// <returns></returns>
        Temperature ToCelsius(float? fValue);

        /// <summary>
        /// Converts the temperature to Kelvin.
        /// </summary>
        /// <param name="fValue">The value.</param>
        /// <returns></returns>
        Temperature ToKelvin(float? fValue);

        /// <summary>
        /// Converts the temperature to Rankine.
        /// </summary>
        /// <param name="fValue">The value.</param>
        /// <returns></returns>
        Temperature ToRankine(float? fValue);

        /// <summary>
        /// Converts the temperature to Newton.
        /// </summary>
        /// <param name="fValue">The value.</param>
        /// <returns></returns>
        Temperature ToNewton(float? fValue);
    }
}
