/*
 * Converter for readings in millibars and, through the HectoPascals subclass, in hectopascals. The
 * base To... methods call these overrides on the shared instance.
 */
namespace GarroTo.Windows.Api.Common.Measurements.PressureMeasurements
{
    public class Millibars : PressureMeasurementConverter
    {
        #region Implementation of IPressureConverter

        private static Millibars _instance;
        public override string Abbreviation { get { return "mb";} set {} }

        public override string Name { get { return "Millibar"; } set {} }

        public override string Symbol { get { return ""; } set {} }

        public override string Plural { get { return "Millibars"; } set {} }
        /// <summary>
        /// Lazy single instance. The constructor is protected rather than private so that
        /// HectoPascals can derive from this class.
        /// </summary>
        public static Millibars GetInstance() {
            if (_instance == null) {
                _instance = new Millibars();
            }
            return _instance;
        }
        protected Millibars() { }


        #endregion

        #region Overrides of PressureMeasurementConverter

        public override float CalculateKiloPascals(float value) {
            // Example: 1013.25 mb gives 101.325 kPa here, and below 29.92 inHg, 760.0 mmHg and
            // 14.70 psi.
            return value * (float) 0.1;
        }

        public override float CalculateMillibars(float value) {
            // Identity, which also makes CalculateHectoPascals return the input unchanged for this
            // unit.
            return value;
        }

        public override float CalculateMercuryInches(float value) {
            return (float) 0.02953 * value;
        }

        public override float CalculateMercuryMillimeters(float value) {
            return (float) 0.750062 * value;
        }

        public override float CalculatePoundsPerSquareInch(float value) {
            return (float) 0.0145038 * value;
        }

        #endregion

    }
}
