namespace GarroTo.Windows.Api.Common.Types
{
    /// <summary>
    /// Defines Latitude, Longitude, and Elevation measurements.
    /// </summary>
    public class GeoPosition3D : GeoPosition
    {
        /// <summary>
        /// Gets or sets the elevation.
        /// </summary>
        /// <value>The elevation.</value>
        public Measurements.LinearMeasurement Elevation { get; set; }

        /// <summary>
        /// Elevation starts null; ToString then prints only latitude and longitude.
        /// </summary>
        public GeoPosition3D()
            : base()
        { }
        
        /// <summary>
        /// Provides the string representation of the object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Elevation appears only when it is present and has data.
            if (( Elevation != null ) && (Elevation.Data != null))
            {
                // Elevation is cast to int, truncating toward zero, e.g. 123.9 m gives "123".
                return string.Format( "({0}, {1}, {2}{3})",
                    Latitude.ToString(),
                    Longitude.ToString(),
                    (int)Elevation.Data.Value,
                    Elevation.GetUnitOfMeasure().Symbol );
            }
            else
            {
                // Uses FloatMeasurement.ToString, so a missing coordinate shows as an empty slot,
                // e.g. "(, 5°)".
                return string.Format( "({0}, {1})",
                 Latitude.ToString(),
                 Longitude.ToString() );
            }
        }
    }
}
