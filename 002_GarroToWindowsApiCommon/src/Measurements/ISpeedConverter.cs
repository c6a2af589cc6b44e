using System;
using GarroTo.Windows.Api.Common.Types;

namespace GarroTo.Windows.Api.Common.Measurements
{
    /// <summary>
    /// Generic interface for converting speed measurements.
    /// </summary>
    /// <typeparam name="T">Type of value to convert with.</typeparam>
    public interface ISpeedConverter<T>
    {
        /// <summary>
        /// Converts to knots.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        Speed ToKnots(T data);

        /// <summary>
        /// Converts to meters per second.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        Speed ToMetersPerSecond(T data);

        /// <summary>
        /// Converts to kilometers per hour.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        Speed ToKilometersPerHour(T data);

        /// <summary>
        /// Converts to miles per hour.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        Speed ToMilesPerHour(T data);
    }
}
