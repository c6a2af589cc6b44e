/*
 * Converts inches to the other linear units and labels them in, with a double-quote symbol.
 * GetInstance lazily creates one shared Inch, and every factor is a float constant.
 */
namespace GarroTo.Windows.Api.Common.Measurements.LinearMeasurements
{
    public class Inch : LinearMeasurementConverter
    {
        #region Fields (1)

        private static Inch _instance;

        #endregion Fields

        public override string Abbreviation
        {
            get { return "in"; }
            set { }
        }

        public override string Name
        {
            get { return "Inch"; }
            set { }
        }

        public override string Symbol
        {
            // The symbol is a single double-quote character, so a format of {0}{1} shows 12 as
            // 12".
            get { return "\""; }
            set { }
        }

        public override string Plural
        {
            get { return "Inches"; }
            set { }
        }


        public static Inch GetInstance()
        {
            if (_instance == null)
                _instance = new Inch();
            return _instance;
        }

        public override float CalculateMeters(float cValue)
        {
            var factor = 0.0254f;
            var m = cValue * factor;

            return m;           
        }

        public override float CalculateKilometers(float cValue)
        {
            var factor = 0.0254f;
            // Via meters: 1000 in gives 25.4 m, then 0.0254 km.
            var k = cValue * factor / 1000f;

            return k;
        }

        public override float CalculateFeet(float cValue)
        {
            // The float nearest to 1/12; 12 in gives 1 ft within float rounding.
            var factor = 0.083333336f;
            var foot = cValue * factor;

            return foot;
        }

        public override float CalculateCentimeters(float cValue)
        {
            return cValue* 2.54f;
        }

        public override float CalculateInches(float value)
        {
            return value;
        }

        public override float CalculateMiles(float value)
        {
            // 63360 in to a mile, which is 12 times 5280.
            return value / 63360f;
        }

        public override float CalculateMillimeters(float value)
        {
            // 25.4 mm per inch.
            return value * 25.4f;
        }

        public override float CalculateNauticalMiles(float value)
        {
            // About 72913 in make one nautical mile.
            return value * 0.000013714903f;
        }

        public Inch()
        {
        }
    }
}
