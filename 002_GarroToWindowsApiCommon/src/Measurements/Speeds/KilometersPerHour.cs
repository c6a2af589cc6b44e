/*
 * Converter for readings in kilometers per hour. Its factors are double constants whose products
 * are narrowed to float, and it is called on the shared instance through the base To... methods.
 */
namespace GarroTo.Windows.Api.Common.Measurements.Speeds
{
    public class KilometersPerHour : SpeedConverter
    {
        private static KilometersPerHour _instance;

        /// <summary>
        /// Creates the one instance lazily; the return type is the base class.
        /// </summary>
        public static SpeedConverter GetInstance()
        {
            if (_instance == null)
            {
                _instance = new KilometersPerHour();
            }
            return _instance;
        }
        #region Overrides of SpeedConvertor

        public override string Abbreviation { get { return "k/h"; } }

        public override string Name { get { return "Kilometers per hour"; } }

        public override string Symbol { get { return "km•hˉ¹"; } }

        /// <summary>
        /// Plural reuses Name.
        /// </summary>
        public override string Plural { get { return Name; } }

        public override float CalculateKnots(float data)
        {
            return (float) (0.5399568034557235 * data);    
        }

        public override float CalculateMetersPerSecond(float data)
        {
            // 0.2777... is one over 3.6. For example, 100 km/h gives 27.78 m/s, 54.00 kts and
            // 62.14 mph.
            return (float) (0.2777777777777778 * data);   
        }

        public override float CalculateKilometersPerHour(float data)
        {
            return data;
        }

        public override float CalculateMilesPerHour(float data)
        {
            return (float) (0.621371192237334 * data);
        }


        #endregion
    }
}
