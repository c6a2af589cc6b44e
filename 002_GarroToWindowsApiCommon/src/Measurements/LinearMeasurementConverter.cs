/*
 * Defines the base that the eight linear unit classes derive from. Each subclass supplies eight
 * Calculate methods that take a value in its own unit, plus fixed name, symbol and plural strings.
 * The public To methods wrap a Calculate result in a new LinearMeasurement tagged with the target
 * unit, and pass a missing value through as null. The XmlInclude list names the eight unit classes
 * so XmlSerializer can handle them where this base type is declared.
 */
using GarroTo.Common;
using System.Xml.Serialization;
using GarroTo.Windows.Api.Common.Measurements.LinearMeasurements;

namespace GarroTo.Windows.Api.Common.Measurements
{
    [XmlInclude(typeof(Foot))]
    [XmlInclude(typeof(Centimeter))]
    [XmlInclude(typeof(Inch))]
    [XmlInclude(typeof(NauticalMile))]
    [XmlInclude(typeof(Millimeter))]
    [XmlInclude(typeof(Meter))]
    [XmlInclude(typeof(Kilometer))]
    [XmlInclude(typeof(Mile))]
    public abstract class LinearMeasurementConverter : ILinearMeasurementConverter, IUnitDescriptor
    {
        #region Public Methods (8)

        /// <summary>
        /// For example, Mile's ToMeters(2) calls CalculateMeters(2), gets 3218.688 and returns it
        /// as a Meter measurement. A null input skips the calculation and still returns a Meter
        /// measurement, with null Data.
        /// </summary>
        public LinearMeasurement ToMeters(float? value)
        {
            if (value.HasValue)
            {
                var mval = this.CalculateMeters(value.Value);
                return new LinearMeasurement(mval, LinearType.Meter);
            }
            else
            {
                return new LinearMeasurement(null, LinearType.Meter);
            }
        }

        public LinearMeasurement ToKilometers(float? value)
        {
            if (value.HasValue)
            {
                var mval = this.CalculateKilometers(value.Value);
                return new LinearMeasurement(mval, LinearType.Kilometer);
            }
            else
            {
                return new LinearMeasurement(null, LinearType.Kilometer);
            }
        }

        public LinearMeasurement ToCentimeters(float? value)
        {
            if (value.HasValue)
            {
                var mval = this.CalculateCentimeters(value.Value);
                return new LinearMeasurement(mval, LinearType.Centimeter);
            }
            else
            {
                return new LinearMeasurement(null, LinearType.Centimeter);
            }
        }

        public LinearMeasurement ToInches(float? value)
        {
            if (value.HasValue)
            {
                var mval = this.CalculateInches(value.Value);
                return new LinearMeasurement(mval, LinearType.Inches);
            }
            else
            {
                return new LinearMeasurement(null, LinearType.Inches);
            }
        }

        public LinearMeasurement ToMiles(float? value)
        {
            if (value.HasValue)
            {
                var mval = this.CalculateMiles(value.Value);
                return new LinearMeasurement(mval, LinearType.Miles);
            }
            else
            {
                return new LinearMeasurement(null, LinearType.Miles);
            }
        }

        /// <summary>
        /// Tags the result with LinearType.Feet, which LinearMeasurement.GetUnitConverter resolves
        /// to Foot through its default branch.
        /// </summary>
        public LinearMeasurement ToFeet(float? value)
        {
            if (value.HasValue)
            {
                var mval = this.CalculateFeet(value.Value);
                return new LinearMeasurement(mval, LinearType.Feet);
            }
            else
            {
                return new LinearMeasurement(null, LinearType.Feet);
            }
        }

        public LinearMeasurement ToMillimeters(float? value)
        {
            if (value.HasValue)
            {
                var mval = this.CalculateMillimeters(value.Value);
                return new LinearMeasurement(mval, LinearType.Millimeter);
            }
            else
            {
                return new LinearMeasurement(null, LinearType.Millimeter);
            }
        }

        public LinearMeasurement ToNauticalMiles(float? value)
        {
            if (value.HasValue)
            {
                var mval = this.CalculateNauticalMiles(value.Value);
                return new LinearMeasurement(mval, LinearType.NauticalMiles);
            }
            else
            {
                return new LinearMeasurement(null, LinearType.NauticalMiles);
            }
        }

        #endregion Public Methods

        /// <summary>
        /// Each receives a value in the subclass's own unit and returns it in the named unit; in
        /// every subclass, the method for its own unit returns the input unchanged.
        /// </summary>
        public abstract float CalculateMeters(float p);
        public abstract float CalculateKilometers(float p);
        public abstract float CalculateCentimeters(float p);
        public abstract float CalculateInches(float p);
        public abstract float CalculateMiles(float p);
        public abstract float CalculateNauticalMiles(float p);
        public abstract float CalculateFeet(float p);
        public abstract float CalculateMillimeters(float p);

        /// <summary>
        /// The four descriptors are abstract with setters, but every subclass returns a constant
        /// and ignores assignment, so they act as read-only labels that
        /// LinearMeasurement.GetUnitOfMeasure copies into a Unit.
        /// </summary>
        public abstract string Abbreviation
        {
            get;
            set;
        }

        public abstract string Name
        {
            get;
            set;
        }

        public abstract string Symbol
        {
            get;
            set;
        }

        public abstract string Plural
        {
            get;
            set;
        }

        
    }
}
