/*
 * Converts Rankine temperatures into the other scales for the TemperatureConverter base, and
 * serves one shared instance through GetInstance.
 */
namespace GarroTo.Windows.Api.Common.Measurements.Temperatures
{
    public class Rankine : TemperatureConverter
    {
        private static Rankine _instance = null;
        public override string Abbreviation { get { return "R"; } }
        public override string Name { get { return "Rankine"; } }
        public override string Symbol { get { return "°"; } }
        public override string Plural { get { return "Degrees Rankine"; } }

        public static Rankine GetInstance()
        {
            if (_instance == null)
            {
                _instance = new Rankine();
            }

            return _instance;

        }

        public override float CalculateCelsius(float rValue)
        {
            // 0.5555556 is 5/9, so 671.67 R gives 180 × 5/9 = 100 °C.
            float degree = 0.5555556F;
            return (rValue - 491.67f) * degree;
        }

        public override float CalculateFahrenheit(float rValue)
        {
            return rValue - 459.67f;
        }

        public override float CalculateKelvin(float rValue)
        {
            // Rankine and Kelvin both start at absolute zero, so only the 5/9 factor applies;
            // 491.67 R gives about 273.15 K.
            float degree = 0.5555556F;
            return rValue * degree;
        }

        public override float CalculateNewton(float rValue)
        {
            // 0.18333334 is 5/9 × 0.33, so 671.67 R gives 180 × 0.18333334 = 33.
            float degree = 0.18333334F;
            return ((rValue - 491.67F) * degree);
        }

        public override float CalculateRankine(float fValue)
        {
             return fValue;
        }

    }
}
