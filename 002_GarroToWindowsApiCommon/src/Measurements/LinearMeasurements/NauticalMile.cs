/*
 * Converts nautical miles to the other linear units and labels them nm. GetInstance lazily creates
 * one shared instance, and every factor is a float constant.
 */
namespace GarroTo.Windows.Api.Common.Measurements.LinearMeasurements
{
    public class NauticalMile : LinearMeasurementConverter
    {
        #region Fields (1)

        private static NauticalMile _instance;

        #endregion Fields


        public override string Abbreviation
        {
            get { return "nm"; }
            set { }
        }

        public override string Name
        {
            get { return "Nautical Mile"; }
            set { }
        }

        public override string Symbol
        {
            // The leading space makes {0}{1} show 2 as 2 nm.
            get { return " nm"; }
            set { }
        }

        public override string Plural
        {
            get { return "Nautical Miles"; }
            set { }
        }


        public static NauticalMile GetInstance()
        {
            if (_instance == null)
                _instance = new NauticalMile();
            return _instance;
        }

        public override float CalculateKilometers(float cValue)
        {
            // 1.852 km per nautical mile, so 10 nm gives 18.52 km.
            var factor = 1.852f;
            var k = cValue * factor;

            return k;
        }
        public override float CalculateInches(float cValue)
        {
            // About 72913 in per nautical mile.
            var factor = 72913.39f;
            var inch = cValue * factor;

            return inch;
        }
        public override float CalculateFeet(float cValue)
        {
            // About 6076 ft per nautical mile, so 0.5 nm gives about 3038 ft.
            var factor = 6076.1157f;
            var foot = cValue * factor;

            return foot;
        }
        public override float CalculateNauticalMiles(float cvalue)
        {
            return cvalue;
        }
        public override float CalculateCentimeters(float cvalue)
        {
            // 185200 cm per nautical mile.
            return cvalue * 185200f;
        }
        public override float CalculateMiles(float cvalue)
        {
            // 1 nm gives about 1.151 mi.
            return cvalue * 1.1507795f;
        }

        public override float CalculateMillimeters(float cvalue)
        {
            // 1852000 mm per nautical mile, so 2.5 nm gives 4630000 mm.
            return cvalue * 1852000f;
        }

        public override float CalculateMeters(float cvalue)
        {
            return cvalue * 1852f;
        }
    }
}
