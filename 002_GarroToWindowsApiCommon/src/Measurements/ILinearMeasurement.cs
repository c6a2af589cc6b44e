using System;
using GarroTo.Windows.Api.Common.Types;

namespace GarroTo.Windows.Api.Common.Measurements
{
    /// <summary>
    /// A linear measurement that converts itself through its Converter. Each To method returns a
    /// LinearMeasurement instead of changing this one.
    /// </summary>
    public interface ILinearMeasurement : IMeasurement
    {
        /// <summary>
        /// Gets or sets the converter.
        /// </summary>
        /// <value>The converter.</value>
        LinearMeasurementConverter Converter { get; set; }

        /// <summary>
        /// Converts to feet.
        /// </summary>
        /// <returns></returns>
        LinearMeasurement ToFeet();

        /// <summary>
        /// Converts to inches.
        /// </summary>
        /// <returns></returns>
        LinearMeasurement ToInches();

        /// <summary>
        /// Converts to meters.
        /// </summary>
        /// <returns></returns>
        LinearMeasurement ToMeters();

        /// <summary>
        /// Converts to kilometers.
        /// </summary>
        /// <returns></returns>
        LinearMeasurement ToKilometers();

        /// <summary>
        /// Converts to centimeters.
        /// </summary>
        /// <returns></returns>
        LinearMeasurement ToCentimeters();

        /// <summary>
        /// Converts to miles.
        /// </summary>
        /// <returns></returns>
        LinearMeasurement ToMiles();

        /// <summary>
        /// Converts to nautical miles.
        /// </summary>
        LinearMeasurement ToNauticalMiles();
    }
}
