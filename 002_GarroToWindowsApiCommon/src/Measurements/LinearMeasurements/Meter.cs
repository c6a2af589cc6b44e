/*
 * Converts meters to the other linear units and labels them m. GetInstance lazily creates one
 * shared Meter. Every factor is a float constant, so results carry float precision.
 */
namespace GarroTo.Windows.Api.Common.Measurements.LinearMeasurements
{
    public class Meter : LinearMeasurementConverter
    {
        #region Fields (1)

        /// <summary>
        /// Created by the first GetInstance call and returned by every later one.
        /// </summary>
        private static Meter _instance;

        #endregion Fields

        public override string Abbreviation
        {
            get { return "m"; }
            set { }
        }

        public override string Name
        {
            get { return "Meter"; }
            set { }
        }

        public override string Symbol
        {
            // The leading space makes {0}{1} show 3.5 as 3.5 m.
            get { return " m"; }
            set { }
        }

        public override string Plural
        {
            get { return "Meters"; }
            set { }
        }


        public static Meter GetInstance()
        {
            if (_instance == null)
                _instance = new Meter();
            return _instance;
        }

        public override float CalculateKilometers(float cValue)
        {
            // 2500 m gives 2.5 km.
            var k = cValue * 0.001f;

            return k;
        }

        public override float CalculateInches(float cValue)
        {
            // 1 m gives about 39.37 in.
            var factor = 39.37008f;
            var inch = cValue * factor;

            return inch;
        }

        public override float CalculateFeet(float cValue)
        {
            // 100 m gives about 328.084 ft.
            var factor = 3.28084f;
            var foot = cValue * factor;

            return foot;
        }

        public override float CalculateMeters(float value)
        {
            return value;
        }

        public override float CalculateCentimeters(float value)
        {
            return value * 100f;
        }

        public override float CalculateMiles(float value)
        {
            // 1609.344 m, one mile, gives about 1.0 mi.
            return value * 0.0006213712f;
        }

        public override float CalculateMillimeters(float value)
        {
            return value * 1000f;
        }

        public override float CalculateNauticalMiles(float value)
        {
            // 1852 m, one nautical mile, gives about 1.0 nm.
            return value * 0.0005399568f;
        }
    }
}
