/*
 * Converter for readings already in kilopascals. Each Calculate override multiplies by a fixed
 * factor to the target unit and is reached through the base class's To... methods on the single
 * shared instance.
 */
namespace GarroTo.Windows.Api.Common.Measurements.PressureMeasurements
{
    public class KiloPascals : PressureMeasurementConverter
    {
        #region Implementation of IPressureConverter

        private static KiloPascals _instance;
        public override string Abbreviation { get { return "kPa";} set {} }

        public override string Name { get { return "Kilopascal"; } set {} }

        public override string Symbol { get { return ""; } set {} }

        public override string Plural { get { return "Kilopascals"; } set {} }

        /// <summary>
        /// Creates the one instance on the first call and returns it afterwards. The private
        /// constructor keeps other code from making more.
        /// </summary>
        public static KiloPascals GetInstance() {
            if (_instance == null) {
                _instance = new KiloPascals();
            }
            return _instance;
        }

        private KiloPascals() { }

        #region Overrides of PressureMeasurementConverter

        

        public override float CalculateKiloPascals(float value) {
            return value;
        }

        /// <summary>
        /// Example: 101.325 kPa gives 1013.25 mb here, and below 29.92 inHg, 760.0 mmHg and 14.70
        /// psi.
        /// </summary>
        public override float CalculateMillibars(float value) {
            return (float) 10.0 * value;
        }

        public override float CalculateMercuryInches(float value) {
            return (float) 0.2953 * value;
        }

        public override float CalculateMercuryMillimeters(float value) {
            return (float) 7.50062 * value;
        }

        public override float CalculatePoundsPerSquareInch(float value) {
            return (float) 0.145038 * value;
        }

        #endregion

        #endregion
    }
}
