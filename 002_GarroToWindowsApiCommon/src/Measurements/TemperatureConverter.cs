/*
 * Base for the temperature unit classes. Each subclass stands for the unit the reading is in and
 * implements the formula from that unit to each of the five targets. The To... methods test for
 * null, call the matching Calculate... override on this source unit, and wrap the result in a new
 * Temperature of the target type. That new Temperature in turn picks up its type's converter. A
 * null reading produces a Temperature with no value rather than an exception.
 */
using GarroTo.Common;
using GarroTo.Windows.Api.Common.Measurements.Temperatures;
using System.Xml.Serialization;

namespace GarroTo.Windows.Api.Common.Measurements
{
    /// <summary>
    /// Allows XmlSerializer to read and write a member typed as this abstract base when it holds
    /// one of the five listed units.
    /// </summary>
    [XmlInclude(typeof(Celsius))]
    [XmlInclude(typeof (Kelvin))]
    [XmlInclude(typeof (Newton))]
    [XmlInclude(typeof (Fahrenheit))]
    [XmlInclude(typeof (Rankine))]
    public abstract class TemperatureConverter : IUnitDescriptor, ITemperatureConverter
    {
        #region Implementation of ITemperatureConverter

        /// <summary>
        /// Example: on the Celsius converter, 100 gives 212 Fahrenheit; on the Fahrenheit
        /// converter, 212 gives 100 Celsius.
        /// </summary>
        public Temperature ToFahrenheit(float? value) {
            if (value != null) {
                var fahrenheit = CalculateFahrenheit((float) value);
                return new Temperature(fahrenheit, TemperatureType.Fahrenheit);
            }
            return new Temperature(null, TemperatureType.Fahrenheit);
        }

        public Temperature ToCelsius(float? value) {
            if(value != null) {
                var celsius = CalculateCelsius((float) value);
                return new Temperature(celsius, TemperatureType.Celsius);
            }
            return new Temperature(null, TemperatureType.Celsius);
        }

        public Temperature ToKelvin(float? value) {
            if(value != null) {
                var kelvin = CalculateKelvin((float) value);
                return new Temperature(kelvin, TemperatureType.Kelvin);
            }
            return new Temperature(null, TemperatureType.Kelvin);
        }

        public Temperature ToRankine(float? value) {
            if(value != null)  {
                var rankine = CalculateRankine((float) value);
                return new Temperature(rankine, TemperatureType.Rankine);
            }
            return new Temperature(null, TemperatureType.Rankine);
        }

        public Temperature ToNewton(float? value) {
            if(value != null) {
                var newton = CalculateNewton((float) value);
                return new Temperature(newton, TemperatureType.Newton);
            }
            return new Temperature(null, TemperatureType.Newton);
        }

        #endregion

        #region Implementation of IUnitConverter<TemperatureBase,TemperatureBase>

        public abstract float CalculateFahrenheit(float p);

        public abstract float CalculateCelsius(float p);

        public abstract float CalculateKelvin(float p);

        public abstract float CalculateRankine(float p);

        #endregion

        #region Implementation of IUnitDescriptor

        public abstract string Name { get; }

        public abstract string Abbreviation { get; }

        public abstract string Symbol { get; }

        public abstract string Plural { get; }

    #endregion

        #region Implementation of IUnitConverter<TemperatureBase,TemperatureBase>

        /// <summary>
        /// Declared apart from the other formulas, but every subclass must implement it just the
        /// same.
        /// </summary>
        public abstract float CalculateNewton(float p);

        #endregion
    }
}
