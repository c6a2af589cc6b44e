/*
 * Converts feet to the other linear units through fixed factors, and labels the unit ft with the '
 * symbol. GetInstance creates one shared Foot on first use.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GarroTo.Windows.Api.Common.Measurements.LinearMeasurements
{
    [DataContract]
    public class Foot : LinearMeasurementConverter
    {
        #region Fields (1)

        private static Foot _instance;

        #endregion Fields

        [IgnoreDataMember]
        public override string Abbreviation
        {
            get { return "ft"; }
            set { }
        }

        public override string Name
        {
            get { return "Foot"; }
            set { }
        }

        public override string Symbol
        {
            get { return "'"; }
            set { }
        }

        public override string Plural
        {
            get { return "Feet"; }
            set { }
        }

        public static Foot GetInstance()
        {
            if (_instance == null)
                _instance = new Foot();
            return _instance;
        }

        public override float CalculateMeters(float cValue)
        {
            var factor = 0.3048f;
            var m = cValue * factor;

            return m;
        }

        /// <summary>
        /// Goes through meters: 1000 ft times 0.3048 is 304.8 m, and dividing by 1000 gives 0.3048
        /// km.
        /// </summary>
        public override float CalculateKilometers(float cValue)
        {
            var factor = 0.3048f;
            var k = cValue * factor / 1000;

            return k;
        }

        /// <summary>
        /// 12 in to a foot, so 2.5 ft gives 30 in.
        /// </summary>
        public override float CalculateInches(float cValue)
        {
            var factor = 12f;
            var inch = cValue * factor;

            return inch;
        }

        public override float CalculateCentimeters(float value)
        {
            return value * 30.48f;
        }

        /// <summary>
        /// 5280 ft to a mile, so 2640 ft gives 0.5 mi.
        /// </summary>
        public override float CalculateMiles(float value)
        {
            return value / 5280f;
        }

        public override float CalculateMillimeters(float value)
        {
            // 304.8 mm per foot, so 10 ft gives 3048 mm.
            return value * 304.8f;
        }

        public override float CalculateFeet(float value)
        {
            return value;
        }

        public override float CalculateNauticalMiles(float value)
        {
            // 6076.1157 ft times this factor gives about 1.0 nm.
            return value * 0.00016457883f;
        }

      
    }
}
