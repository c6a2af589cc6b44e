/*
 * Converter for readings in pounds per square inch. Each override multiplies by a fixed factor and
 * is called through the base To... methods on the shared instance.
 */
namespace GarroTo.Windows.Api.Common.Measurements.PressureMeasurements
{
    public class PoundsPerSquareInch : PressureMeasurementConverter
    {
        #region Implementation of IPressureConverter

        private static PoundsPerSquareInch _instance;
        public override string Abbreviation { get { return "psi";} set {}}

        public override string Name { get { return "Pound per Square Inch"; } set {}}

        public override string Symbol { get { return ""; } set {} }

        public override string Plural { get { return "Pounds per Square Inch"; } set {} }

        /// <summary>
        /// Creates one instance lazily and then reuses it; the private constructor stops other code
        /// from making more.
        /// </summary>
        public static PoundsPerSquareInch GetInstance() {
            if (_instance == null) {
                _instance = new PoundsPerSquareInch();
            }
            return _instance;
        }

        private PoundsPerSquareInch() { }

        public override float CalculateKiloPascals(float value) {
            // Example: 14.7 psi gives 101.35 kPa here, and below 1013.5 mb, 29.93 inHg and 760.2
            // mmHg.
            return (float) 6.89476 * value;
        }

        public override float CalculateMillibars(float value) {
            // Ten times the kilopascal factor, because one kilopascal is ten millibars.
            return (float) 68.9476 * value;
        }

        public override float CalculateMercuryInches(float value) {
            return (float) 2.03602 * value;
        }

        public override float CalculateMercuryMillimeters(float value) {
            return (float) 51.7149 * value;
        }

        public override float CalculatePoundsPerSquareInch(float value) {
            return value;
        }

        #endregion
    }
}
