/*
 * Converter for readings in knots. Each override multiplies by the factor to its target and is
 * called through the base To... methods on a lazily created shared instance.
 */
namespace GarroTo.Windows.Api.Common.Measurements.Speeds
{
    public class Knot : SpeedConverter
    {
        private static Knot _instance;

        public static SpeedConverter GetInstance()
        {
            if(_instance == null)
            {
                _instance = new Knot();
            }
            return _instance;
        }
        #region Overrides of SpeedConvertor

        public override string Abbreviation { get { return "kts"; } }

        public override string Name { get { return "Knot"; } }

        public override string Symbol { get { return "KTS"; } }

        public override string Plural { get { return "Knots"; } }

        public override float CalculateKnots(float data)
        {
            return data;
        }

        public override float CalculateMetersPerSecond(float data)
        {
            // Based on 1 knot = 1.852 km/h. For example, 10 kts gives 5.144 m/s, 18.52 km/h and
            // 11.51 mph.
            return (float) (0.5144444444444445 * data);
        }

        public override float CalculateKilometersPerHour(float data)
        {
            // 1.852f is already a float, so the multiply happens in float before the cast.
            return (float) (1.852f * data);
        }

        public override float CalculateMilesPerHour(float data)
        {
            return (float) (1.1507794480235425 * data);
        }

        #endregion
    }
}
