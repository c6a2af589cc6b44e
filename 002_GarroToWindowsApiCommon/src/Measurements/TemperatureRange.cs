/*
 * Pairs a minimum and a maximum Temperature, converts both to one unit, and derives their
 * midpoint.
 */
using System.Xml.Serialization;

namespace GarroTo.Windows.Api.Common.Measurements
{
    #region

    #endregion

    public class TemperatureRange
    {
        public TemperatureRange() {}

        /// <summary>
        /// Both ends get the same unit, which Average depends on because it uses Maximum's unit for
        /// the result.
        /// </summary>
        public TemperatureRange(float? min, float? max, TemperatureType type)
        {
            Maximum = new Temperature(max, type);
            Minimum = new Temperature(min, type);
        }

        [XmlElement("MinimumTemperature")]
        public Temperature Minimum { get; set; }
        [XmlElement("MaximumTemperature")]
        public Temperature Maximum { get; set; }

        public override string ToString()
        {
            return string.Format("Min: {0}, Max: {1}", Minimum.ToString(), Maximum.ToString());
        }

        /// <summary>
        /// Replaces the ends with new Temperature objects. Maximum is left as is when already in
        /// the target unit, while Minimum is always passed through ConvertTo.
        /// </summary>
        public void ConvertTo(TemperatureType tempType) {
            if(Maximum != null && Maximum.TemperatureType != tempType) {
                Maximum = Maximum.ConvertTo(tempType);
            }
            if (Minimum != null) {
                Minimum = Minimum.ConvertTo(tempType);
            }
        }

        /// <summary>
        /// Example: 10 and 20 Celsius give 15 Celsius. If either reading is missing, the result is
        /// null.
        /// </summary>
        public Temperature Average {
            get
            {
                if(Minimum.Data != null && Maximum.Data != null) {
                    float? average = (Maximum.Data + Minimum.Data)/2;
                    return new Temperature(average, Maximum.TemperatureType);
                }
                return null;
            }
        }
    }
}
