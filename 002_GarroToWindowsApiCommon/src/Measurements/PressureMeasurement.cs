/*
 * Holds a nullable pressure reading in a unit chosen by PressureType, and formats or converts it
 * through a shared per-unit converter. Converter is resolved lazily from the type and then cached.
 * Each To method hands Data to it and returns whatever measurement the converter builds. Data, the
 * type and DisplayValue are data-contract members, and DisplayValue is produced by ToString.
 */
using System;
using GarroTo.Windows.Api.Common.Types;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GarroTo.Windows.Api.Common.Measurements
{
    [DataContract]
    public class PressureMeasurement : IPressureMeasurement, IMeasurement
    {
        #region Fields (2)

        /// <summary>
        /// Private and not a data member, so it is null after loading and Converter resolves it
        /// again on first read.
        /// </summary>
        private PressureMeasurementConverter _converter;
        /// <summary>
        /// Two decimal places and the abbreviation: a Data of 1013.256 shows as 1013.26, followed
        /// by a space and the converter's abbreviation.
        /// </summary>
        private string _displayFormat = "{0:0.00} {2}";
        #endregion Fields
        #region Constructors (2)

        /// <summary>
        /// Leaves Data null and the type at its default enum value, so ToString returns an empty
        /// string.
        /// </summary>
        public PressureMeasurement()
        {
            _displayFormat = "{0:0.00} {2}";
        }

        public PressureMeasurement(float? value, PressureType type)
        {
            this.Data = value;
            this.PressureMeasurementType = type;
        }

        #endregion Constructors
        #region Properties (5)

     
        [DataMember]
        public float? Data { get; set; }
        [DataMember]
        public PressureType PressureMeasurementType { get; set; }
        public string DisplayFormat { get { return _displayFormat ?? "{0:0.00} {2}"; } set { _displayFormat = value; } }
        /// <summary>
        /// Output-only for serialization: the getter calls ToString and the empty setter drops any
        /// incoming text.
        /// </summary>
        [DataMember]
        public string DisplayValue
        {
            get
            {
               return this.ToString();
            }
            set
            {
                
            }
        }
        [XmlIgnore]
        [IgnoreDataMember]
        public PressureMeasurementConverter Converter
        {
            get
            {
                // Cached after the first read, so a later change to PressureMeasurementType keeps
                // the earlier converter until Converter is set to null or replaced.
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
        #region Methods (9)
        #region Public Methods (8)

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
        /// Maps the type to a shared instance; Millibars is the default for any value not listed.
        /// </summary>
        private PressureMeasurementConverter GetUnitConverter()
        {
            switch (this.PressureMeasurementType)
            {
                case PressureType.InchesOfMercury:
                    return PressureMeasurements.MercuryInches.GetInstance();
                case PressureType.KiloPascals:
                    return PressureMeasurements.KiloPascals.GetInstance();
                case PressureType.MillimetersOfMercury:
                    return PressureMeasurements.MercuryMillimeters.GetInstance();
                case PressureType.PoundsPerSquareInch:
                    return PressureMeasurements.PoundsPerSquareInch.GetInstance();
                case PressureType.HectoPascals:
                    return PressureMeasurements.HectoPascals.GetInstance();
                default:
                    return PressureMeasurements.Millibars.GetInstance();
            }
        }

        public override string ToString()
        {
            // Returns an empty string when there is no value or no converter, so display never
            // fails on a null Data. A null format (as the data-contract serializer leaves it)
            // gives the default.
            if (this.Data.HasValue && this.Converter != null)
            {
                // {1} is the converter's Symbol and {2} its Abbreviation; Data is boxed as its
                // float value.
                return string.Format(this.DisplayFormat, this.Data, this.Converter.Symbol, this.Converter.Abbreviation);
            }
            else
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Each To method passes Data, which may be null, to the cached converter and returns the
        /// measurement that the converter produces.
        /// </summary>
        public PressureMeasurement ToKiloPascals()
        {
            return this.Converter.ToKiloPascals(this.Data);
        }

        public PressureMeasurement ToHectoPascals()
        {
            return this.Converter.ToHectoPascals(this.Data);
        }

        public PressureMeasurement ToMillibars() 
        {
            return this.Converter.ToMillibars(this.Data);
        }

        public PressureMeasurement ToMercuryInches() 
        {
            return this.Converter.ToMercuryInches(this.Data);
        }

        public PressureMeasurement ToMercuryMillimeters() 
        {
            return this.Converter.ToMercuryMillimeters(this.Data);
        }

        public PressureMeasurement ToPoundsPerSquareInch() 
        {
            return this.Converter.ToPoundsPerSquareInch(this.Data);
        }

        #endregion Public Methods

        #endregion Methods
    }
}
