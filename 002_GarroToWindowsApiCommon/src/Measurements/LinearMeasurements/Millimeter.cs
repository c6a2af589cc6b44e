/*
 * Converts millimeters to the other linear units and labels them mm. GetInstance lazily creates
 * one shared instance. Metric factors are floats, while the inch, mile, foot and nautical factors
 * are doubles whose products are narrowed to float.
 */
namespace GarroTo.Windows.Api.Common.Measurements.LinearMeasurements
{
    public class Millimeter : LinearMeasurementConverter
    {
        #region Fields (1)

        /// <summary>
        /// Set by the first GetInstance call and shared by every later caller.
        /// </summary>
        private static Millimeter _instance;


        #endregion Fields

        public override string Abbreviation
        {
            get { return "mm"; }
            set { }
        }

        public override string Name
        {
            get { return "Millimeter"; }
            set { }
        }

        public override string Symbol
        {
            // Empty, so {1} in a format adds nothing after the number.
            get { return ""; }
            set { }
        }

        public override string Plural
        {
            get { return "Millimeters"; }
            set { }
        }


        public static Millimeter GetInstance()
        {
            if (_instance == null)
                _instance = new Millimeter();
            return _instance;
        }

        public override float CalculateMeters(float cValue)
        {
            var factor = 0.001f;
            var m = cValue * factor;

            return m;
        }

        public override float CalculateKilometers(float cValue)
        {
            // 0.000001f is not exact in binary, so 5000000 mm gives about 5 km with float
            // rounding.
            var factor = 0.000001f;
            var k = cValue * factor;

            return k;
        }

        public override float CalculateCentimeters(float cValue)
        {
            // 10 mm gives 1 cm.
            var factor = 0.1f;
            var cent = cValue * factor;

            return cent;
        }

        public override float CalculateInches(float cValue)
        {
            // 25.4 mm gives 1.0 in.
            var factor = 0.03937007874015748;
            var inch = (float)(cValue * factor);

            return inch;
        }       

        public override float CalculateMiles(float cValue)
        {
            // 1609344 mm, one mile, gives about 1.0 mi.
            var factor = 0.000000621371192237334;
            var mile = (float)(cValue * factor);

            return mile;
        }

        public override float CalculateFeet(float cValue)
        {
            // 304.8 mm gives about 1.0 ft.
            var factor = 0.0032808398950131233;
            var foot = (float)(cValue * factor);

            return foot;
        }

        public override float CalculateMillimeters(float cValue)
        {
            return cValue;
        }

        public override float CalculateNauticalMiles(float cValue)
        {
            // 1852000 mm, one nautical mile, gives about 1.0 nm.
            var factor = 0.000000539956803455723;
            var nm = (float)(cValue * factor);
            return nm;

        }
    }
}
