/*
 * Converts kilometers to the other linear units and labels them km. One shared instance comes from
 * GetInstance. Inch, foot, mile and nautical factors are doubles whose products are cast to float,
 * while metric factors are float.
 */
namespace GarroTo.Windows.Api.Common.Measurements.LinearMeasurements
{
    public class Kilometer : LinearMeasurementConverter
    {
        #region Fields (1)

        private static Kilometer _instance;


        #endregion Fields

        public override string Abbreviation
        {
            get { return "km"; }
            set { }
        }

        public override string Name
        {
            get { return "Kilometer"; }
            set { }
        }

        public override string Symbol
        {
            // The leading space makes a format of {0}{1} show 5 as 5 km.
            get { return " km"; }
            set { }
        }

        public override string Plural
        {
            get { return "Kilometers"; }
            set { }
        }


        public static Kilometer GetInstance()
        {
            if (_instance == null)
                _instance = new Kilometer();
            return _instance;
        }

        public override float CalculateMeters(float cValue)
        {
            var m = cValue * 1000f;

            return m;
        }

        public override float CalculateInches(float cValue)
        {
            // 39370.0787 in per km, so 0.5 km gives about 19685 in.
            var factor = 39370.07874015748;
            var inch = (float)(cValue * factor);

            return inch;
        }

        public override float CalculateFeet(float cValue)
        {
            var factor = 3280.839895013123;
            var foot = (float)(cValue * factor);

            return foot;
        }

        public override float CalculateKilometers(float value)
        {
            return value;
        }

        public override float CalculateCentimeters(float value)
        {
            // 100000 cm per km, so 0.25 km gives 25000 cm.
            return value * 100000f;
        }

        public override float CalculateMiles(float value)
        {
            // 10 km gives about 6.2137 mi.
            return (float)(value * 0.621371192237334);
        }

        public override float CalculateMillimeters(float value)
        {
            // 1000000 mm per km, so 0.002 km gives about 2000 mm.
            return value * 1000000f;
        }

        public override float CalculateNauticalMiles(float value)
        {
            // 1.852 km gives about 1.0 nm.
            return (float)(value * 0.539956803);
        }
    }
}
