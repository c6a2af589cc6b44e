/*
 * Converter for readings in meters per second. The base To... methods call these overrides on the
 * shared instance, and double factors are narrowed to float.
 */
namespace GarroTo.Windows.Api.Common.Measurements.Speeds
{
    public class MetersPerSecond : SpeedConverter
    {
        private static MetersPerSecond _instance;

        /// <summary>
        /// Creates the instance on the first call and reuses it afterwards.
        /// </summary>
        public static SpeedConverter GetInstance()
        {
            if (_instance == null)
            {
                _instance = new MetersPerSecond();
            }
            return _instance;
        }
        #region Overrides of SpeedConvertor

        public override string Abbreviation { get { return "m/s"; } }

        public override string Name { get { return "Meters per second"; } }

        public override string Symbol { get { return "m•sˉ¹"; } }

        /// <summary>
        /// Plural repeats Name.
        /// </summary>
        public override string Plural { get { return Name; } }

        public override float CalculateKnots(float data)
        {
            // Example: 10 m/s gives 19.44 kts, 36 km/h and 22.37 mph.
            return (float) (1.9438444924406046 * data);
        }

        public override float CalculateMetersPerSecond(float data)
        {
            return data;
        }

        public override float CalculateKilometersPerHour(float data)
        {
            // 3.6 follows from 3600 seconds per hour divided by 1000 meters per kilometer.
            return 3.6f * data;
        }

        public override float CalculateMilesPerHour(float data)
        {
            return (float) (2.2369362920544025 * data);
        }

        #endregion
    }
}
