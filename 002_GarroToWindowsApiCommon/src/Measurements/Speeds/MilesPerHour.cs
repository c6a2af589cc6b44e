/*
 * Converter for readings in miles per hour. Each override scales by the factor to its target and
 * is reached through the base To... methods on the shared instance.
 */
namespace GarroTo.Windows.Api.Common.Measurements.Speeds
{
    public class MilesPerHour : SpeedConverter
    {
        private static MilesPerHour _instance;

        /// <summary>
        /// Creates one instance lazily, then reuses it.
        /// </summary>
        public static SpeedConverter GetInstance()
        {
            if (_instance == null)
            {
                _instance = new MilesPerHour();
            }
            return _instance;
        }
        #region Overrides of SpeedConvertor

        public override string Abbreviation { get { return "mph"; } }

        public override string Name { get { return "Miles per hour"; } }

        public override string Symbol { get { return "MPH"; } }

        /// <summary>
        /// Plural repeats Name.
        /// </summary>
        public override string Plural { get {return Name;} }


        public override float CalculateKnots(float data)
        {
            return (float) (0.8689762419006479 * data);
        }

        public override float CalculateMetersPerSecond(float data)
        {
            // 1.609344 km per mile divided by 3.6 gives 0.44704. For example, 60 mph gives 26.82
            // m/s, 96.56 km/h and 52.14 kts.
            return 0.44704f * data;
        }

        public override float CalculateKilometersPerHour(float data)
        {
            return 1.609344f * data;
        }

        public override float CalculateMilesPerHour(float data)
        {
            return data;
        }

        #endregion
    }
}
