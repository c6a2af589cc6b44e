/*
 * Converter for readings in degrees Fahrenheit, reached through the base To... methods on a lazily
 * created shared instance.
 */
namespace GarroTo.Windows.Api.Common.Measurements.Temperatures
{
    public class Fahrenheit : TemperatureConverter
    {
        private static Fahrenheit _instance;

        #region Overrides of TemperatureConverter

        public override string Abbreviation { get { return "F"; } }

        public override string Name { get { return "Fahrenheit"; } }

        public override string Symbol { get { return "°"; } }

        public override string Plural { get { return "Degrees Fahrenheit"; } }

        public static Fahrenheit GetInstance() {
            if (_instance == null) {
                _instance = new Fahrenheit();
            }
            return _instance;
        }

        public override float CalculateCelsius(float fValue) {
            // 0.5555556 is 5/9 rounded, so 68 °F gives 36 × 5/9 = 20 °C.
            var c = (float)0.5555556;
            var fVal = fValue - 32;
            return fVal * c;
        }

        public override float CalculateKelvin(float fValue) {
            var c = (float)0.5555556;
            // Shifts to the Rankine scale by adding 459.67, then scales by 5/9. For example, 68 °F
            // gives 527.67 °R and 293.15 K.
            return (fValue + (float)459.67) * c;
        }

        public override float CalculateRankine(float fValue) {
            return fValue + (float)459.67;
        }

        public override float CalculateNewton(float fValue) {
            // 0.18333334 is 0.33 divided by 1.8, which applies the Celsius factor followed by the
            // Newton factor. For example, 68 °F gives 6.6.
            var c = (float)0.18333334;
            return (fValue - 32) * c;
        }

        public override float CalculateFahrenheit(float fValue) {
            return fValue;
        }

        #endregion
    }
}
