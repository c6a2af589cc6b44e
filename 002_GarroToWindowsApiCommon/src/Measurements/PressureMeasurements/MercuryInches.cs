/*
 * Converter for readings in inches of mercury. The base class routes each To... call to one of
 * these overrides on the shared instance.
 */
namespace GarroTo.Windows.Api.Common.Measurements.PressureMeasurements
{
    public class MercuryInches : PressureMeasurementConverter
    {
        #region Implementation of IPressureConverter

        private static MercuryInches _instance;
        public override string Abbreviation { get { return "inHg";} set {}}

        public override string Name { get { return "Inch of Mercury"; } set {}}

        public override string Symbol { get { return ""; } set {}}

        public override string Plural { get { return "Inches of Mercury"; } set {}}
        /// <summary>
        /// Lazily created single instance; the private constructor stops other code from creating
        /// more.
        /// </summary>
        public static MercuryInches GetInstance() {
            if (_instance == null) {
                _instance = new MercuryInches();
            }
            return _instance;
        }
        private MercuryInches() { }
        #endregion

        #region Overrides of PressureMeasurementConverter

        public override float CalculateKiloPascals(float value) {
            // Scales to millibars by 33.8639 and then by 0.1, since 10 mb make 1 kPa. For example,
            // 29.92 inHg gives 101.32 kPa.
            return 33.8639f *  (value * (float) 0.1);
        }

        public override float CalculateMillibars(float value) {
            return (float) 33.8639 * value;
        }

        public override float CalculateMercuryInches(float value) {
            return value;
        }

        public override float CalculateMercuryMillimeters(float value) {
            // One inch is 25.4 mm, so 29.92 inHg gives 759.97 mmHg here and 14.70 psi below with
            // 0.491154.
            return (float) 25.4 * value;
        }

        public override float CalculatePoundsPerSquareInch(float value) {
            return (float) 0.491154 * value;
        }

        #endregion
    }
}
