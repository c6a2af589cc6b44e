using System.Text;
using GarroTo.Windows.Api.Common.Measurements;

namespace GarroTo.Windows.Api.Common.Types
{
    /// <summary>
    /// Defines Latitude and Longitude measurements.
    /// </summary>
    public class GeoPosition
    {
        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        /// <value>The longitude.</value>
        public FloatMeasurement Longitude { get; set; }

        /// <summary>
        /// Gets or sets the latitude.
        /// </summary>
        /// <value>The latitude.</value>
        public FloatMeasurement Latitude { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeoPosition"/> class.
        /// </summary>
        public GeoPosition()
        {
            // Both coordinates are created even with no value, so Latitude and Longitude are never
            // null right after construction.
            this.Longitude = new FloatMeasurement();
            this.Latitude = new FloatMeasurement();
            // Each coordinate gets its own Unit object, so editing one coordinate's unit does not
            // affect the other.
            this.Longitude.UnitOfMeasure = GetUnitOfMeasure();
            this.Latitude.UnitOfMeasure = GetUnitOfMeasure();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeoPosition"/> class.
        /// </summary>
        /// <param name="degreesLongitude">The degrees longitude.</param>
        /// <param name="degreesLatitude">The degrees latitude.</param>
        public GeoPosition( float? degreesLongitude, float? degreesLatitude )
        {
            // A null argument leaves that coordinate without data; ToString then omits its line.
            this.Longitude = new FloatMeasurement( degreesLongitude );
            this.Latitude = new FloatMeasurement( degreesLatitude );
            this.Longitude.UnitOfMeasure = GetUnitOfMeasure();
            this.Latitude.UnitOfMeasure = GetUnitOfMeasure();
        }

        /// <summary>
        /// Provides the string representation object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Builds one line per coordinate that has data, latitude first.
            StringBuilder result = new StringBuilder(0);

            // Checked again because either property can be replaced with null after construction.
            if( ( Latitude != null ) && ( Latitude.Data != null ) )
            {
                // Rounded to at most two decimals with trailing zeros dropped, e.g. 47.6062 gives
                // "47.61".
                result.AppendFormat( "Latitude: {0:0.##}", Latitude.Data.Value );
                // Line break after latitude only; when there is no longitude this leaves a
                // trailing newline.
                result.AppendLine();
            }

            if ((Longitude != null) && (Longitude.Data != null))
            {
                result.AppendFormat("Longitude: {0:0.##}", Longitude.Data.Value);
            }

            return result.ToString();
        }

        /// <summary>
        /// Gets the unit of measure.
        /// </summary>
        /// <returns></returns>
        private Unit GetUnitOfMeasure()
        {
            // Degrees unit used for both coordinates; the symbol is what FloatMeasurement appends.
            return new Unit( "deg", "Degrees", "°" );
        }

    }
}
