/*
 * Converts miles to the other linear units and labels them mi. GetInstance lazily creates one
 * shared Mile. Kilometer, centimeter and nautical factors are doubles cast back to float, and the
 * rest are floats.
 */
namespace GarroTo.Windows.Api.Common.Measurements.LinearMeasurements
{
    public class Mile : LinearMeasurementConverter
    {
        #region Fields (1)

        private static Mile _instance;

        #endregion Fields

        public override string Abbreviation
        {
            get { return "mi"; }
            set { }
        }

        public override string Name
        {
            get { return "Mile"; }
            set { }
        }

        public override string Symbol
        {
            // The leading space makes {0}{1} show 3 as 3 mi.
            get { return " mi"; }
            set { }
        }

        public override string Plural
        {
            get { return "Miles"; }
            set { }
        }


        public static Mile GetInstance()
        {
            if (_instance == null)
                _instance = new Mile();
            return _instance;
        }

        public override float CalculateMeters(float cValue)
        {
            // 2 mi gives 3218.688 m.
            var factor = 1609.344f;
            var m = cValue * factor;

            return m;
        }

        public override float CalculateInches(float cValue)
        {
            // 63360 in per mile, which is 5280 ft times 12.
            var factor = 63360f;
            var inch = cValue * factor;
            return inch;
        }

        public override float CalculateFeet(float cValue)
        {
            var factor = 5280f;
            var foot = cValue * factor;

            return foot;
        }

        public override float CalculateKilometers(float value)
        {
            return (float)(value * 1.6093439999999999);
        }

        public override float CalculateCentimeters(float value)
        {
            // Computed in double: 2 mi gives 321868.8 cm before narrowing to float.
            return (float)(value * 160934.4 );
        }

        public override float CalculateMiles(float value)
        {
            return value;
        }

        public override float CalculateMillimeters(float value)
        {
            // 1609344 mm per mile; the constant is below 2^24, so a float holds it exactly.
            return value * 1609344f;
        }

        public override float CalculateNauticalMiles(float value)
        {
            // 1 mi gives about 0.869 nm.
            return (float)(value * 0.868976242);
        }
    }
}
