/*
 * Hectopascal unit. It inherits every conversion factor from Millibars, since the two units are
 * equal in size, and overrides only the descriptor text.
 */
namespace GarroTo.Windows.Api.Common.Measurements.PressureMeasurements
{
    public class HectoPascals : Millibars
    {
        #region Implementation of IPressureConverter

        private static HectoPascals _instance;
        public override string Abbreviation { get { return "hPa";} set {} }

        public override string Name { get { return "Hectopascal"; } set {} }

        public override string Symbol { get { return ""; } set {} }

        public override string Plural { get { return "Hectopascals"; } set {} }

        /// <summary>
        /// Hides Millibars.GetInstance with its own lazily created, separate instance. Callers must
        /// name HectoPascals to get this one.
        /// </summary>
        public static new HectoPascals GetInstance() {
            if (_instance == null) {
                _instance = new HectoPascals();
            }
            return _instance;
        }

        private HectoPascals() { }

        #endregion
    }
}
