/*
 * Base for the pressure unit classes. Each subclass stands for the unit a reading is already in
 * and supplies the factors from that unit to every other unit. Each To... method checks the
 * nullable reading, runs the matching Calculate... override on this source unit, and wraps the
 * result with the target PressureType. A null reading therefore yields a PressureMeasurement with
 * no value instead of an exception. Hectopascals share the millibar arithmetic, and the four
 * descriptor properties give each unit its display text.
 */
using System.Xml.Serialization;
using GarroTo.Common;
using GarroTo.Windows.Api.Common.Measurements.PressureMeasurements;

namespace GarroTo.Windows.Api.Common.Measurements
{
    #region

    #endregion

    /// <summary>
    /// XmlInclude names the six concrete units, so XmlSerializer can write and read a member that
    /// is typed as this abstract base but holds one of them.
    /// </summary>
    [XmlInclude(typeof (PoundsPerSquareInch))]
    [XmlInclude(typeof (HectoPascals))]
    [XmlInclude(typeof(KiloPascals))]
    [XmlInclude(typeof(Millibars))]
    [XmlInclude(typeof(MercuryInches))]
    [XmlInclude(typeof(MercuryMillimeters))]
    public abstract class PressureMeasurementConverter : IPressureConverter, IUnitDescriptor
    {
        #region Implementation of IPressureConverter

        /// <summary>
        /// Example: on the KiloPascals converter, ToKiloPascals(101.3f) calls the identity override
        /// and returns 101.3 tagged KiloPascals. A null value skips the calculation but still tags
        /// the result with the target type.
        /// </summary>
        public PressureMeasurement ToKiloPascals(float? value)
        {
            // The float cast below is reached only after this null test, so it cannot throw.
            if (value != null)
            {
                var kPa = CalculateKiloPascals((float)value);
                return new PressureMeasurement(kPa, PressureType.KiloPascals);
            }
            return new PressureMeasurement(null, PressureType.KiloPascals);
        }

        public PressureMeasurement ToHectoPascals(float? value)
        {
            if (value != null)
            {
                var hPa = CalculateHectoPascals((float)value);
                return new PressureMeasurement(hPa, PressureType.HectoPascals);
            }
            return new PressureMeasurement(null, PressureType.HectoPascals);
        }

        public PressureMeasurement ToMillibars(float? value)
        {
            if(value != null)
            {
                var mb = CalculateMillibars((float)value);
                return new PressureMeasurement(mb, PressureType.Millibars);
            }
            return new PressureMeasurement(null, PressureType.Millibars);
        }

        public PressureMeasurement ToMercuryInches(float? value)
        {
            if(value != null)
            {
                var inHg = CalculateMercuryInches((float)value);
                return new PressureMeasurement(inHg, PressureType.InchesOfMercury);
            }
            return new PressureMeasurement(null, PressureType.InchesOfMercury);
        }

        public PressureMeasurement ToMercuryMillimeters(float? value)
        {
            if(value != null)
            {
                var mmHg = CalculateMercuryMillimeters((float)value);
                return new PressureMeasurement(mmHg, PressureType.MillimetersOfMercury);
            }
            return new PressureMeasurement(null, PressureType.MillimetersOfMercury);
        }

        public PressureMeasurement ToPoundsPerSquareInch(float? value)
        {
            if (value != null) {
                var psi = CalculatePoundsPerSquareInch((float)value);
                return new PressureMeasurement(psi, PressureType.PoundsPerSquareInch);
            }
            return new PressureMeasurement(null, PressureType.PoundsPerSquareInch);
        }

        #endregion

        #region Implementation of IUnitDescriptor

        /// <summary>
        /// Subclasses implement these setters as empty, so writes are discarded and the getters
        /// keep returning the unit's fixed text.
        /// </summary>
        public abstract string Abbreviation { get; set; }

        public abstract string Name { get; set; }

        public abstract string Symbol { get; set; }

        public abstract string Plural { get; set; }

        #endregion

        #region Implementation of IPressureConverter

        public abstract float CalculateKiloPascals(float value);


        public abstract float CalculateMillibars(float value);

        /// <summary>
        /// 1 hPa equals 1 mb, so this reuses the subclass's millibar factor. From MercuryInches,
        /// 29.92 gives 1013.2 for both.
        /// </summary>
        public float CalculateHectoPascals(float value) {
            return CalculateMillibars(value);
        }

        public abstract float CalculateMercuryInches(float value);

        public abstract float CalculateMercuryMillimeters(float value);

        public abstract float CalculatePoundsPerSquareInch(float value);

        #endregion

    }
}
