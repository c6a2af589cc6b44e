using GarroTo.Windows.Api.Common.Types;

namespace GarroTo.Windows.Api.Common.Measurements
{
    /// <summary>
    /// Defines Pressure instance behavior
    /// </summary>
    public interface IPressureMeasurement : IMeasurement
    {
        /// <summary>
        /// Converts the pressure value to kilo pascals.
        /// </summary>
        /// <returns></returns>
        PressureMeasurement ToKiloPascals();

        /// <summary>
        /// Converts the pressure value to millibars.
        /// </summary>
        /// <returns></returns>
        PressureMeasurement ToMillibars();

        /// <summary>
        /// Converts the pressure value to mercury inches.
        /// </summary>
        /// <returns></returns>
        PressureMeasurement ToMercuryInches();

        /// <summary>
        /// Converts the pressure value to mercury millimeters.
        /// </summary>
        /// <returns></returns>
        PressureMeasurement ToMercuryMillimeters();

        /// <summary>
        /// Converts the pressure value to pounds per square inch.
        /// </summary>
        /// <returns></returns>
        PressureMeasurement ToPoundsPerSquareInch();

        /// <summary>
        /// Converts the pressure value to hecto pascals.
        /// </summary>
        /// <returns></returns>
        PressureMeasurement ToHectoPascals();
    }
}
