using GarroTo.Windows.Api.Common.Types;

namespace GarroTo.Windows.Api.Common.Measurements
{
    /// <summary>
    /// Defines behavior for pressure type converstions.
    /// </summary>
    public interface IPressureConverter
    {
        /// <summary>
        /// Converts to kilo pascals.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        PressureMeasurement ToKiloPascals(float? value);

        /// <summary>
        /// Converts to hecto pascals.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        PressureMeasurement ToHectoPascals(float? value);

        /// <summary>
        /// Converts to millibars.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        PressureMeasurement ToMillibars(float? value);

        /// <summary>
        /// Converts to mercury inches.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        PressureMeasurement ToMercuryInches(float? value);

        /// <summary>
        /// Converts to mercury millimeters.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        PressureMeasurement ToMercuryMillimeters(float? value);

        /// <summary>
        /// Converts to pounds per square inch.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        PressureMeasurement ToPoundsPerSquareInch(float? value);
    }
}
