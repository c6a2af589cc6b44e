/*
 * Converter for readings in degrees Celsius, reached through the base To... methods on a lazily
 * created shared instance.
 */
namespace GarroTo.Windows.Api.Common.Measurements.Temperatures
{
    public class Celsius : TemperatureConverter
    {
        private static Celsius _instance;

        #region Overrides of TemperatureConverter

        public override string Abbreviation { get { return "C"; } }

        public override string Name { get { return "Celsius"; } }

        public override string Symbol { get { return "°"; } }

        public override string Plural { get { return "Degrees Celsius"; } }

        public static Celsius GetInstance() {
            if (_instance == null) {
                _instance = new Celsius();
            }
            return _instance;
        }

        /// <summary>
        /// Multiplies by 1.8 and adds 32, so 20 °C gives 68 °F.
        /// </summary>
        public override float CalculateFahrenheit(float cValue) {
            var c = (float)1.8;
            return cValue * c + 32;
        }

        public override float CalculateKelvin(float cValue) {
            return cValue + (float)273.15;
        }

        /// <summary>
        /// Shifts to kelvin, then scales by 1.8. For example, 20 °C gives 293.15 K and 527.67 °R.
        /// </summary>
        public override float CalculateRankine(float cValue) {
            var c = (float)1.8;
            return (cValue + (float)273.15) * c;
        }

        public override float CalculateNewton(float cValue) {
            // Newton degrees are 0.33 of a Celsius degree with the same zero, so 20 °C gives 6.6.
            var c = (float)0.33;
            return cValue * c;
        }

        public override float CalculateCelsius(float fValue) {
            return fValue;
        }

        #endregion
    }
}
