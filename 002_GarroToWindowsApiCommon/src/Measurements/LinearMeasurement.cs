/*
 * Holds a nullable length in a unit chosen by LinearType, and converts or formats it through a
 * shared converter for that unit. The converter is resolved lazily from DistanceType and then
 * cached. Each To method passes Data to it and gets back a new LinearMeasurement in the target
 * unit, leaving this one unchanged. For the data-contract serializer, Data, DistanceType and
 * DisplayValue are members, while the converter is resolved again after loading. Equals and
 * GetHashCode compare value, format, display text and unit.
 */
using GarroTo.Windows.Api.Common.Types;
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;


namespace GarroTo.Windows.Api.Common.Measurements
{
    [DataContract]
    public class LinearMeasurement : ILinearMeasurement, IMeasurement
    {
        #region Fields (2)

        /// <summary>
        /// {0:0} rounds the value to a whole number and {2} is the unit abbreviation, so 12.6 feet
        /// shows as 13 ft.
        /// </summary>
        private string _displayFormat = "{0:0} {2}";
        /// <summary>
        /// Not serialized; the first read of Converter after loading finds it null and resolves it
        /// again.
        /// </summary>
        [IgnoreDataMember]
        private LinearMeasurementConverter _converter;

        #endregion Fields

        #region Constructors (3)

        /// <summary>
        /// Leaves Data null and DistanceType at the enum's default value, so Converter takes
        /// whichever GetUnitConverter case matches that value.
        /// </summary>
        public LinearMeasurement()
        {
            _displayFormat = "{0:0} {2}";
        }

        /// <summary>
        /// Data stays null, so DisplayValue is empty and every conversion returns a measurement
        /// with null Data.
        /// </summary>
        public LinearMeasurement(LinearType DType)
        {
            this.Data = null;
            this.DistanceType = DType;
        }

        public LinearMeasurement(float? Value, LinearType DType)
        {
            this.Data = Value;
            this.DistanceType = DType;
        }

        

        #endregion Constructors

        #region Properties (5)
        [DataMember]
        public float? Data { get; set; }
        [DataMember]
        public LinearType DistanceType { get; set; }
        public string DisplayFormat { get { return _displayFormat ?? "{0:0} {2}"; } set { _displayFormat = value; } }
        /// <summary>
        /// Serialized as output only: the empty setter discards any incoming text, and the getter
        /// recomputes the value from Data, the format and the converter.
        /// </summary>
        [DataMember]
        public string DisplayValue
        {
            get
            {
                // If Data is null, the result is an empty string and string.Format is never
                // called. A null format (as the data-contract serializer leaves it) gives the
                // default.
                if (this.Data.HasValue && this.Converter != null)
                {
                    // {1} is the converter's Symbol, so a custom format such as "{0:0.0}{1}" gives
                    // 3.5 m for a Meter value of 3.5.
                    return string.Format(this.DisplayFormat, this.Data, this.Converter.Symbol, this.Converter.Abbreviation);
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
            }
        }
        [IgnoreDataMember][XmlIgnore]
        public LinearMeasurementConverter Converter 
        { 
            get
            {
                // The converter is cached on first read, so changing DistanceType afterwards keeps
                // the old unit's converter until Converter is set to null or replaced.
                if (_converter == null)
                    _converter = this.GetUnitConverter();

                return _converter;
            }
            set
            {
                this._converter = value;
            }
        }
        #endregion Properties

        #region Methods
        #region Public Methods

        /// <summary>
        /// Copies the converter's four descriptors into a new Unit on each call.
        /// </summary>
        public Unit GetUnitOfMeasure()
        {
            var iu = this.Converter;
            Unit u = new Unit(iu.Abbreviation, iu.Name, iu.Symbol, iu.Plural);
            return u;
        }

        /// <summary>
        /// Returns the shared instance for the unit; the default branch serves LinearType.Feet and
        /// any value not listed.
        /// </summary>
        private LinearMeasurementConverter GetUnitConverter()
        {
            switch (this.DistanceType)
            {
                case LinearType.Miles:
                    return LinearMeasurements.Mile.GetInstance();
                case LinearType.NauticalMiles:
                    return LinearMeasurements.NauticalMile.GetInstance();
                case LinearType.Kilometer:
                    return LinearMeasurements.Kilometer.GetInstance();
                case LinearType.Meter:
                    return LinearMeasurements.Meter.GetInstance();
                case LinearType.Millimeter:
                    return LinearMeasurements.Millimeter.GetInstance();
                case LinearType.Centimeter:
                    return LinearMeasurements.Centimeter.GetInstance();
                case LinearType.Inches:
                    return LinearMeasurements.Inch.GetInstance();
                default:
                    return LinearMeasurements.Foot.GetInstance();
            }
        }

        /// <summary>
        /// Each To method hands Data, null or not, to the source unit's converter. For example, 2
        /// miles through ToMeters gives a new measurement of 3218.688 meters, shown as 3219 m.
        /// </summary>
        public LinearMeasurement ToFeet()
        {
            return this.Converter.ToFeet(this.Data);
        }

        public LinearMeasurement ToInches()
        {
            return this.Converter.ToInches(this.Data);
        }

        public LinearMeasurement ToMeters()
        {
            return this.Converter.ToMeters(this.Data);
        }

        public LinearMeasurement ToKilometers()
        {
            return this.Converter.ToKilometers(this.Data);
        }

        public LinearMeasurement ToCentimeters()
        {
            return this.Converter.ToCentimeters(this.Data);
        }

        public LinearMeasurement ToMiles()
        {
            return this.Converter.ToMiles(this.Data);
        }

        public LinearMeasurement ToMillimeters()
        {
            return this.Converter.ToMillimeters(this.Data);
        }

        public LinearMeasurement ToNauticalMiles()
        {
            return this.Converter.ToNauticalMiles(this.Data);
        }

        public override string ToString()
        {
            return this.DisplayValue;
        }

        /// <summary>
        /// Dispatches on the target unit; Feet and any unlisted value fall through to ToFeet.
        /// </summary>
        public LinearMeasurement ConvertTo(LinearType linearType)
        {
            switch (linearType)
            {
                case LinearType.Miles:
                    return ToMiles();
                case LinearType.NauticalMiles:
                    return ToNauticalMiles();
                case LinearType.Kilometer:
                    return ToKilometers();
                case LinearType.Meter:
                    return ToMeters();
                case LinearType.Millimeter:
                    return ToMillimeters();
                case LinearType.Centimeter:
                    return ToCentimeters();
                case LinearType.Inches:
                    return ToInches();
                default:
                    return ToFeet();
            }
        }
        #endregion Public Methods

        #region Override Methods (2)

        /// <summary>
        /// Needs the exact same runtime type and equal Data, DisplayFormat, DisplayValue and
        /// DistanceType; two null Data values count as equal. DisplayValue depends on the
        /// converter, so equal numbers with a replaced Converter can still differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            else if (obj.GetType() != this.GetType())
            {
                return false;
            }
            else
            {
                LinearMeasurement that = (LinearMeasurement)obj;
                if (!that.Data.Equals(this.Data))
                    return false;
                if (!that.DisplayFormat.Equals(this.DisplayFormat))
                    return false;
                if (!that.DisplayValue.Equals(this.DisplayValue))
                    return false;
                if (!that.DistanceType.Equals(this.DistanceType))
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Uses the same fields as Equals, so equal objects get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            // Combines the same four fields with the 17 and 37 multipliers; overflow wraps in the
            // default unchecked context, and null Data hashes as 0.
            int hash = 17;
            hash = 37 * hash + this.Data.GetHashCode();
            hash = 37 * hash + this.DisplayFormat.GetHashCode();
            hash = 37 * hash + this.DisplayValue.GetHashCode();
            hash = 37 * hash + this.DistanceType.GetHashCode();
            return hash;
        }
        #endregion Override Methods
        #endregion Methods
    }
}
