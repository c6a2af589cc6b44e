/*
 * Converts Newton-scale temperatures into the other scales for the TemperatureConverter base, and
 * serves one shared instance through GetInstance.
 */
namespace GarroTo.Windows.Api.Common.Measurements.Temperatures
{
    public class Newton : TemperatureConverter
    {
        private static Newton _instance = null;
        public override string Abbreviation { get { return "N"; } }
        public override string Name { get { return "Newton"; } }
        public override string Symbol { get { return "°"; } }
        public override string Plural { get { return "Newtons"; } }

        public static Newton GetInstance()
        {
            if (_instance == null)
            {
                _instance = new Newton();
            }

            return _instance;

        }

        /// <summary>
        /// 100/33 is the number of Celsius degrees per Newton degree, so 33 N gives 100 °C.
        /// </summary>
        public override float CalculateCelsius(float nValue)
        {
            const float degree = 100f / 33f;
            return nValue * degree;
        }

        public override float CalculateFahrenheit(float nValue)
        {
            // 60/11 is 100/33 × 1.8, so 33 N gives 180 + 32 = 212 °F.
            const float degree = 60f / 11f;
            return (nValue * degree) + 32f;
        }       

        public override float CalculateKelvin(float nValue)
        {
            const float degree = 100f / 33f;
            return (nValue * degree) + 273.15f;
        }

        public override float CalculateRankine(float nValue)
        {
            float degree = 60f / 11f;
            // Same 60/11 factor, offset by 491.67, so 33 N gives 671.67 R.
            return (nValue* degree) + 491.67f;
        }

        public override float CalculateNewton(float fValue)
        {
            // Source and target scales are the same, so the input is returned unchanged.
            return fValue;
        }


    }
}
