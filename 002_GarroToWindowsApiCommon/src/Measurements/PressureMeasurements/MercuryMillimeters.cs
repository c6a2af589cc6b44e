/*
 * Converter for readings in millimeters of mercury. Each override multiplies by one factor and is
 * called by the base class To... methods on the shared instance.
 */
namespace GarroTo.Windows.Api.Common.Measurements.PressureMeasurements
{
    public class MercuryMillimeters : PressureMeasurementConverter
    {
        #region Implementation of IPressureConverter

        private static MercuryMillimeters _instance;
        public override string Abbreviation { get { return "mmHg";} set {}}

        public override string Name { get { return "Millimeter of Mercury"; } set {}}

        public override string Symbol { get { return ""; } set {}}

        public override string Plural { get { return "Millimeters of Mercury"; } set {}}
        /// <summary>
        /// Creates its single instance on the first call and reuses it afterwards; the constructor
        /// is private.
        /// </summary>
        public static MercuryMillimeters GetInstance() {
            if (_instance == null) {
                _instance = new MercuryMillimeters();
            }
            return _instance;
        }
        private MercuryMillimeters() { }
        #endregion

        #region Overrides of PressureMeasurementConverter

        public override float CalculateKiloPascals(float value) {
            // Converts to millibars with 1.333224 and then divides by 10 for kilopascals. For
            // example, 760 mmHg gives 1013.25 mb and 101.325 kPa.
            return (float) 1.333224 * (value * (float) 0.1);
        }

        public override float CalculateMillibars(float value) {
            return (float) 1.333224 * value;
        }

        public override float CalculateMercuryInches(float value) {
            // 0.03937008 is one over 25.4. For example, 760 mmHg gives 29.92 inHg here and 14.70
            // psi below.
            return (float) 0.03937008 * value;
        }

        public override float CalculateMercuryMillimeters(float value) {
            return value;
        }

        public override float CalculatePoundsPerSquareInch(float value) {
            return (float) 0.0193368 * value;
        }

        #endregion
    }
}
