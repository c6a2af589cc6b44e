/*
 * Converts temperatures given in kelvins into the other scales for the TemperatureConverter base,
 * and serves one shared instance through GetInstance.
 */
namespace GarroTo.Windows.Api.Common.Measurements.Temperatures
{
    public class Kelvin : TemperatureConverter
    {
        private static Kelvin _instance = null;
        public override string Abbreviation { get { return "K"; } }
        public override string Name { get { return "Kelvin"; } }
        public override string Symbol { get { return "" ; } }
        public override string Plural { get { return "Kelvins"; } } 

        /// <summary>
        /// The first call creates the instance and stores it in _instance, and later calls return
        /// that same object.
        /// </summary>
        public static Kelvin GetInstance()
        {
            if (_instance == null)
            {
                _instance = new Kelvin();
            }

            return _instance;

        }

        public override float CalculateCelsius(float kValue)
        {
            return kValue - 273.15f;
        }

        public override float CalculateFahrenheit(float kValue)
        {
            const float degree = 1.8F;
            // For 300 K this gives 300 × 1.8 − 459.67 = 80.33 °F, and CalculateRankine gives 540.
            return ((kValue * degree) - 459.67f);
        }

        public override float CalculateRankine(float kValue)
        {
            const float degree = 1.8F;
            return (kValue * degree);
        }

        public override float CalculateNewton(float kValue)
        {
            float degree = 0.33F;
            // For 300 K this gives (300 − 273.15) × 0.33 = 8.8605.
            return (kValue - 273.15f) * degree;

        }

        public override float CalculateKelvin(float fValue)
        {
            return fValue;
        }


    }
}
