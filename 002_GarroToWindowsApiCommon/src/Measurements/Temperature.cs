/*
 * Temperature is a data-contract value holding a nullable reading and its TemperatureType, with
 * the matching converter chosen from the type. Each To... method hands the reading to the
 * converter of the current unit, which computes the target value and returns a new Temperature
 * without changing this one. The converter is not serialized, so after deserialization the
 * Converter getter rebuilds it from TemperatureType on first use.
 */
using System;
using GarroTo.Windows.Api.Common.Measurements.Temperatures;
using GarroTo.Windows.Api.Common.Types;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GarroTo.Windows.Api.Common.Measurements
{
    #region

    #endregion

    [DataContract]
    public class Temperature : IMeasurement
    {
        /// <summary>
        /// Null after the parameterless constructor or deserialization until Converter is read. The
        /// typed constructors fill it at once.
        /// </summary>
        private TemperatureConverter _converter;

        public Temperature() {
            _displayFormat = "{0:0}{1}";
        }

        [DataMember]
        public float? Data { get; set; }

        /// <summary>
        /// The default shows the whole-number reading followed by the symbol. For example, 72.4
        /// Fahrenheit reads "72°", with no unit letter.
        /// </summary>
        public string DisplayFormat {
            get { return _displayFormat ?? "{0:0}{1}";}
            set { _displayFormat = value; }
        }

        private string _displayFormat = "{0:0}{1}";

        /// <summary>
        /// Written out on serialization, but the setter discards incoming values, so the text is
        /// always recomputed from Data and the converter.
        /// </summary>
        [DataMember]
        public string DisplayValue
        {
            get { return ToString(); }
            set { }
        }

        [DataMember]
        public TemperatureType TemperatureType { get; set; }

        [IgnoreDataMember, XmlIgnore]
        public TemperatureConverter Converter {
            get {
                if(_converter == null)
                {
                    _converter = GetUnitConverter();
                }
                return _converter;
            }
            set {_converter = value;}
        }

        /// <summary>
        /// TemperatureType is set before GetUnitConverter runs, because the switch reads it.
        /// </summary>
        public Temperature(TemperatureType TType) {
            Data = null;
            TemperatureType = TType;
            _converter = GetUnitConverter();
        }

        
        public Temperature(float? value, TemperatureType tempType) {
            Data = value;
            TemperatureType = tempType;
            _converter = GetUnitConverter();
        }



        public Unit GetUnitOfMeasure() {
            return new Unit(Converter.Abbreviation, Converter.Name, Converter.Symbol, Converter.Plural);
        }

        /// <summary>
        /// Unlisted types fall back to Fahrenheit.
        /// </summary>
        private TemperatureConverter GetUnitConverter() {
            switch (TemperatureType) {
                case TemperatureType.Fahrenheit:
                    return Fahrenheit.GetInstance();
                case TemperatureType.Celsius:
                    return Celsius.GetInstance();
                case TemperatureType.Kelvin:
                    return Kelvin.GetInstance();
                case TemperatureType.Rankine:
                    return Rankine.GetInstance();
                case TemperatureType.Newton:
                    return Newton.GetInstance();
            }
            return Fahrenheit.GetInstance();
        }

        /// <summary>
        /// Example: a Celsius reading of 20 calls Celsius.ToFahrenheit(20) and returns a new
        /// Temperature of 68 Fahrenheit.
        /// </summary>
        public Temperature ToFahrenheit() {
            return Converter.ToFahrenheit(Data);
        }


        public Temperature ToCelsius() {
            return Converter.ToCelsius(Data);
        }


        public Temperature ToKelvin() {
            return Converter.ToKelvin(Data);
        }


        public Temperature ToRankine() {
            return Converter.ToRankine(Data);
        }


        public Temperature ToNewton() {
            return Converter.ToNewton(Data);
        }

        public override string ToString() {
            // This returns an empty string when the reading is missing; a null format (as the
            // data-contract serializer leaves it) gives the default. The format receives value,
            // symbol and abbreviation as slots 0, 1 and 2.
            return (Data != null && Converter != null) ? string.Format(DisplayFormat, Data, Converter.Symbol, Converter.Abbreviation) : string.Empty;
        }

        /// <summary>
        /// Dispatches to the To... method for the target, and an unlisted type falls back to
        /// Fahrenheit. Converting to the current unit still returns a new object.
        /// </summary>
        public Temperature ConvertTo(TemperatureType tempType)
        {
            TemperatureType target = tempType;
            switch (target)
            {
                case TemperatureType.Fahrenheit:
                    return ToFahrenheit();
                case TemperatureType.Celsius:
                    return ToCelsius();
                case TemperatureType.Kelvin:
                    return ToKelvin();
                case TemperatureType.Rankine:
                    return ToRankine();
                case TemperatureType.Newton:
                    return ToNewton();
            }
            return ToFahrenheit();
        }
    }
}
