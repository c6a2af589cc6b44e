/*
 * Speed is a data-contract value holding a nullable reading, its SpeedType, and the unit converter
 * picked from that type. Conversions go through the converter, which multiplies the reading by the
 * factor from this unit to the target. Each conversion returns a new Speed in the target unit and
 * leaves this one untouched. The converter is not serialized, so after deserialization the
 * Converter getter rebuilds it from Type on first use. DisplayValue renders the reading with the
 * converter's unit text.
 */
using System;
using GarroTo.Common;
using GarroTo.Windows.Api.Common.Measurements.Speeds;
using GarroTo.Windows.Api.Common.Types;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GarroTo.Windows.Api.Common.Measurements
{
    #region

    #endregion

    #region

    #endregion

    [DataContract]
    public class Speed : IMeasurement
    {
        /// <summary>
        /// Set by the typed constructors. The parameterless constructor and deserialization leave
        /// it null until Converter is read.
        /// </summary>
        private SpeedConverter _converter;
        /// <summary>
        /// Slot 0 is the reading, 1 the symbol and 2 the abbreviation. The default rounds to a
        /// whole number and shows the abbreviation, so 12.6 km/h reads "13 k/h".
        /// </summary>
        private string _displayFormat = "{0:0} {2}";


        public Speed() {
            _displayFormat = "{0:0} {2}";
        }

        public Speed(SpeedType SType) {
            Data = null;
            Type = SType;
            _converter = GetUnitConverter();
        }

        public Speed(float? value, SpeedType SType) {
            Data = value;
            Type = SType;
            _converter = GetUnitConverter();
        }

        /// <summary>
        /// Assigning a converter for another unit changes the arithmetic without changing Type.
        /// </summary>
        [IgnoreDataMember, XmlIgnore]
        public SpeedConverter Converter {
            get {
                if(_converter == null) { _converter = GetUnitConverter(); }
                return _converter;
            }
            set { _converter = value; }
        }

        [DataMember]
        public string DisplayFormat {
            get { return _displayFormat; }
            set { _displayFormat = value; }
        }
        /// <summary>
        /// Any SpeedType not listed returns a Speed with no reading, made by the parameterless
        /// constructor.
        /// </summary>
        public Speed ConvertTo(SpeedType SType) {
            var target = SType;
            switch (target) {
                case SpeedType.KPH:
                    return Converter.ToKilometersPerHour(Data);
                case SpeedType.KTS:
                    return Converter.ToKnots(Data);
                case SpeedType.MPH:
                    return Converter.ToMilesPerHour(Data);
                case SpeedType.MPS:
                    return Converter.ToMetersPerSecond(Data);
            }
            return new Speed();
        }

        #region Implementation of IMeasurement

        [DataMember]
        public float? Data { get; set; }

        #endregion

        #region Implementation of ISpeedConvertor

        public Speed ToKilometersPerHour() {
            return Converter.ToKilometersPerHour(Data);
        }

        public Speed ToKnots() {
            return Converter.ToKnots(Data);
        }

        public Speed ToMilesPerHour() {
            return Converter.ToMilesPerHour(Data);
        }

        public Speed ToMetersPerSecond() {
            return Converter.ToMetersPerSecond(Data);
        }

        public string DisplayValue
        {
            get
            {
                // A missing reading displays as an empty string, as does a null format.
                if (Data == null) { return String.Empty; }
                var unit = GetUnitOfMeasure();
                return (_displayFormat != null && unit != null) ? string.Format(_displayFormat, Data, unit.Symbol, unit.Abbreviation) : String.Empty;
            }
            set { }
        }
        #endregion

        [DataMember]
        public SpeedType Type { get; set; }

        public Unit GetUnitOfMeasure() {
            return new Unit(Converter.Abbreviation, Converter.Name, Converter.Symbol, Converter.Plural);
        }

        /// <summary>
        /// Unlisted types fall back to kilometers per hour, so a Speed always gets a converter.
        /// </summary>
        private SpeedConverter GetUnitConverter() {

            switch (Type) {
                case SpeedType.MPH:
                    return MilesPerHour.GetInstance();
                case SpeedType.KPH:
                    return KilometersPerHour.GetInstance();
                case SpeedType.MPS:
                    return MetersPerSecond.GetInstance();
                case SpeedType.KTS:
                    return Knot.GetInstance();
            }
            return KilometersPerHour.GetInstance();
        }

        public override string ToString()
        {
            return DisplayValue;
        }
    }
}
