using GarroTo.Windows.Api.Common.Measurements;

namespace GarroTo.Windows.Api.Common.Types
{
    /// <summary>
    /// Declares the expected functionality of a measurement value.
    /// </summary>
	public interface IMeasurement
	{
        /// <summary>
        /// Gets the display value.
        /// </summary>
        /// <value>The display value.</value>
        string DisplayValue
        {
            // Formatted text of the value and its unit symbol.
            get;
        }

        /// <summary>
        /// Gets the unit of measure.
        /// </summary>
        /// <returns></returns>
        Unit GetUnitOfMeasure();
	}
}
