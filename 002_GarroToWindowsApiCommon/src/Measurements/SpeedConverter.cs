/*
 * Base for the speed unit classes. A subclass stands for the unit the reading is in and supplies
 * factors to each of the four targets. The To... methods test for null, call the matching
 * Calculate... override on this source unit, and wrap the result in a new Speed tagged with the
 * target SpeedType. That new Speed then takes its own converter from that type.
 */
using GarroTo.Common;
using GarroTo.Windows.Api.Common.Measurements.Speeds;
using System.Xml.Serialization;

namespace GarroTo.Windows.Api.Common.Measurements
{
    /// <summary>
    /// Lets XmlSerializer handle a member typed as this abstract base that holds one of the four
    /// concrete units.
    /// </summary>
    [XmlInclude(typeof(MilesPerHour))]
    [XmlInclude(typeof (MetersPerSecond))]
    [XmlInclude(typeof (KilometersPerHour))]
    [XmlInclude(typeof(Knot))]
    public abstract class SpeedConverter : IUnitDescriptor, ISpeedConverter<float?>
    {
        #region Implementation of IUnitDescriptor

        public abstract string Abbreviation { get; }

        public abstract string Name { get; }
        public abstract string Symbol { get; }
        public abstract string Plural { get; }

        #endregion

        #region Implementation of ISpeedConverter<float?>

        /// <summary>
        /// A null reading skips the calculation and still yields a Speed of the target type. For
        /// example, on KilometersPerHour, 100 becomes 54 knots.
        /// </summary>
        public Speed ToKnots(float? data) {
            if(data != null) {
                return new Speed(CalculateKnots((float) data), SpeedType.KTS);
            }
            return new Speed(null, SpeedType.KTS);
        }


        public Speed ToMetersPerSecond(float? data) {
            if (data != null) {
                return new Speed(CalculateMetersPerSecond((float) data), SpeedType.MPS);
            }
            return new Speed(null, SpeedType.MPS);
        }

        public Speed ToKilometersPerHour(float? data) {
            if (data != null) {
                return new Speed(CalculateKilometersPerHour((float)data), SpeedType.KPH);
            }
            return new Speed(null, SpeedType.KPH);
        }

        public Speed ToMilesPerHour(float? data) {
            if (data != null) {
                return new Speed(CalculateMilesPerHour((float) data), SpeedType.MPH);
            }
            return new Speed(null, SpeedType.MPH);
        }

        #endregion

        #region Implementation of ISpeedConverter<float>

        public abstract float CalculateKnots(float value);

        public abstract float CalculateMetersPerSecond(float value);

        public abstract float CalculateKilometersPerHour(float value);
 
        public abstract float CalculateMilesPerHour(float value);
        #endregion
    }

}
