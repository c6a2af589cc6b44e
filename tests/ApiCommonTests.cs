/*
 * Checks the measurement types' unit conversions and display strings by building a measurement in
 * one unit, converting it and comparing the result within a tolerance or to a number of decimal
 * places. The theory rows cover temperature across Celsius, Fahrenheit, Kelvin, Rankine and
 * Newton, and single facts cover speed, pressure and length. The last fact passes measurements
 * through a DataContractSerializer round trip and checks that the objects read back still format,
 * compare equal and hash like the originals.
 */
using System.IO;
using System.Runtime.Serialization;
using GarroTo.Windows.Api.Common.Measurements;
using Xunit;

namespace GarroTo.Tests
{
    /// <summary>002's unit conversions, as a caller makes them: a measurement in one unit, converted to another.</summary>
    public class ApiCommonTests
    {
        /// <summary>
        /// The expected values follow the scale formulas: 300 K is 26.85 °C, and 26.85 × 9/5 + 32
        /// gives 80.33 °F; 373.15 K and 671.67 °R are both 100 °C, which is 33 on the Newton scale
        /// (100 × 33/100).
        /// </summary>
        [Theory]
        [InlineData(TemperatureType.Celsius, 20f, TemperatureType.Fahrenheit, 68.0)]
        [InlineData(TemperatureType.Fahrenheit, 68f, TemperatureType.Celsius, 20.0)]
        [InlineData(TemperatureType.Kelvin, 300f, TemperatureType.Fahrenheit, 80.33)]
        [InlineData(TemperatureType.Kelvin, 300f, TemperatureType.Rankine, 540.0)]
        [InlineData(TemperatureType.Kelvin, 373.15f, TemperatureType.Newton, 33.0)]
        [InlineData(TemperatureType.Rankine, 540f, TemperatureType.Kelvin, 300.0)]
        [InlineData(TemperatureType.Rankine, 671.67f, TemperatureType.Newton, 33.0)]
        [InlineData(TemperatureType.Newton, 33f, TemperatureType.Celsius, 100.0)]
        [InlineData(TemperatureType.Newton, 33f, TemperatureType.Fahrenheit, 212.0)]
        [InlineData(TemperatureType.Newton, 33f, TemperatureType.Kelvin, 373.15)]
        [InlineData(TemperatureType.Newton, 33f, TemperatureType.Rankine, 671.67)]
        public void TemperatureConvertsBetweenScales(TemperatureType from, float value, TemperatureType to, double expected)
        {
            var converted = new Temperature(value, from).ConvertTo(to);

            Assert.Equal(to, converted.TemperatureType);
            // With a double third argument, xUnit compares within an absolute tolerance, so 80.33
            // passes for any result from 80.28 to 80.38, which absorbs the rounding that float
            // inputs such as 373.15f carry.
            Assert.Equal(expected, converted.Data.Value, 0.05);
        }

        [Fact]
        public void TemperatureShowsRoundedDegrees()
        {
            // 20 °C is exactly 68 °F, and the text is the whole number followed by the degree
            // sign, with no scale letter.
            Assert.Equal("68°", new Temperature(20f, TemperatureType.Celsius).ToFahrenheit().ToString());
        }

        [Fact]
        public void SpeedConvertsAndShowsItsUnit()
        {
            var converted = new Speed(36f, SpeedType.KPH).ConvertTo(SpeedType.MPS);

            // 36 km/h divided by 3.6 is 10 m/s; the integer argument makes xUnit round both values
            // to 3 decimal places before comparing them.
            Assert.Equal(10.0, converted.Data.Value, 3);
            Assert.Equal("10 m/s", converted.DisplayValue);
        }

        [Fact]
        public void PressureConvertsBetweenUnits()
        {
            var inches = new PressureMeasurement(1013.25f, PressureType.Millibars).ToMercuryInches();
            var kiloPascals = new PressureMeasurement(760f, PressureType.MillimetersOfMercury).ToKiloPascals();

            Assert.Equal(PressureType.InchesOfMercury, inches.PressureMeasurementType);
            // 1013.25 mb divided by about 33.864 mb per inch gives 29.92 inHg, and 760 mmHg is one
            // standard atmosphere, 101.325 kPa, which is 101.3 at one decimal place.
            Assert.Equal(29.92, inches.Data.Value, 2);
            Assert.Equal(101.3, kiloPascals.Data.Value, 1);
        }

        [Fact]
        public void LengthConvertsAndShowsItsUnit()
        {
            var converted = new LinearMeasurement(10f, LinearType.Kilometer).ConvertTo(LinearType.Miles);

            // 10 km is 6.2137 miles, or 6.214 at three places, while the text rounds it to the
            // whole number 6.
            Assert.Equal(6.214, converted.Data.Value, 3);
            Assert.Equal("6 mi", converted.ToString());
        }

        /// <summary>The data-contract serializer (the settings store's) writes a measurement and reads it back without running its constructors.</summary>
        private static T RoundTrip<T>(T measurement)
        {
            // The stream must be rewound before ReadObject, because reading starts at the current
            // position, which is at the end after writing.
            var xml = new MemoryStream();
            new DataContractSerializer(typeof(T)).WriteObject(xml, measurement);
            xml.Position = 0;
            return (T)new DataContractSerializer(typeof(T)).ReadObject(xml);
        }

        [Fact]
        public void MeasurementsReadBackThroughDataContractShowTheirValue()
        {
            var length = new LinearMeasurement(12.6f, LinearType.Kilometer);

            // 21.6 rounds up to 22 in the text, the pressure text keeps its two decimals, and 12.6
            // km shows as 13.
            Assert.Equal("22°", RoundTrip(new Temperature(21.6f, TemperatureType.Celsius)).ToString());
            Assert.Equal("1013.25 mb", RoundTrip(new PressureMeasurement(1013.25f, PressureType.Millibars)).DisplayValue);
            Assert.Equal("13 km", RoundTrip(length).DisplayValue);
            // For these to pass, equality and the hash code can rest only on fields the serializer
            // writes and restores, since the read-back object never ran its constructors.
            Assert.True(RoundTrip(length).Equals(length));
            Assert.Equal(length.GetHashCode(), RoundTrip(length).GetHashCode());
        }
    }
}
