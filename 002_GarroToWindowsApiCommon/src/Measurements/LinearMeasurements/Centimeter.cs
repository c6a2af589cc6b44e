/*
 * Converts centimeter values to the other seven linear units and supplies centimeter labels. One
 * shared instance is created on the first GetInstance call. Metric factors are float constants,
 * while the inch, foot, mile and nautical factors are doubles whose products are cast back to
 * float.
 */
namespace GarroTo.Windows.Api.Common.Measurements.LinearMeasurements
{
    public class Centimeter : LinearMeasurementConverter
    {
        #region Fields (1)

        private static Centimeter _instance;

        #endregion Fields

        public override string Abbreviation
        {
            get { return "cm"; }
            set { }
        }

        public override string Name
        {
            get { return "Centimeter"; }
            set { }
        }

        public override string Symbol
        {
            // Empty, so a format using {1} prints the number with nothing after it.
            get { return ""; }
            set { }
        }

        public override string Plural
        {
            get { return "Centimeters"; }
            set { }
        }

        public static Centimeter GetInstance()
        {
            if (_instance == null)
                _instance = new Centimeter();
            return _instance;
        }

        public override float CalculateKilometers(float cValue)
        {
            // 1 cm is 0.00001 km, so 250000 cm gives 2.5 km.
            var factor = 0.00001f;
            var k = cValue * factor;

            return k;
        }

        public override float CalculateInches(float cValue)
        {
            // Multiplied in double, then narrowed: 100 cm gives 39.370079 in, stored as the
            // nearest float.
            var factor = 0.39370078740157477;
            var inch = (float)(cValue * factor);

            return inch;
        }

        public override float CalculateFeet(float cValue)
        {
            var factor = 0.03280839895013123;
            var foot = (float)(cValue * factor);

            return foot;
        }

        public override float CalculateMeters(float cValue)
        {           
            var m = cValue * 0.01f;
            return m;
        }

        public override float CalculateCentimeters(float value)
        {
            return value; //no conversion needed
        }

        public override float CalculateMiles(float value)
        {
            float cent_mi;
            // 100000 cm, one kilometer, gives about 0.6214 mi.
            var factor = 6.21371192237334e-6;
            cent_mi = (float)(value * factor);
            return cent_mi;
        }

        public override float CalculateMillimeters(float value)
        {
            var mm = value * 10f;
            return mm;
        }

        public override float CalculateNauticalMiles(float value)
        {
            float nm;
            // 185200 cm, one nautical mile, gives about 1.0 nm.
            var factor = 5.39956803e-6;
            nm = (float)(value * factor);
            return nm;
        }

        public Centimeter()
        {
        }
    }
}
