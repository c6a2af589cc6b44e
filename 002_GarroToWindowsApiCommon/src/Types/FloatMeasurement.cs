using System.Runtime.Serialization;
using GarroTo.Windows.Api.Common.Measurements;

namespace GarroTo.Windows.Api.Common.Types
{
    /// <summary>
    /// Only Data is a data member, so a serialized instance loses its unit.
    /// </summary>
    [DataContract]
    public class FloatMeasurement : IMeasurement
    {
        [DataMember]
        public float? Data { get; set; }
        public Unit UnitOfMeasure { get; set; }
        /// <summary>
        /// Gets the display value.
        /// </summary>
        /// <value>The display value.</value>
        public string DisplayValue
        {
            get
            {
                // Same text as ToString, exposed as a property for binding.
                return ToString();
            }
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FloatMeasurement"/> class.
        /// </summary>
        public FloatMeasurement()
        {
            // A fresh empty Unit avoids a null unit; the symbol contributes nothing until it is
            // set.
            UnitOfMeasure = new Unit();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FloatMeasurement"/> class.
        /// </summary>
        /// <param name="Value">The value.</param>
        public FloatMeasurement(float? Value)
        {
            Data = Value;
            UnitOfMeasure = new Unit();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FloatMeasurement"/> class.
        /// </summary>
        /// <param name="Value">The value.</param>
        /// <param name="unit">The unit.</param>
        public FloatMeasurement(float? Value, Unit unit)
        {
            Data = Value;
            // The caller's Unit is stored as given and may be null; ToString handles that case.
            UnitOfMeasure = unit;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FloatMeasurement"/> class.
        /// </summary>
        /// <param name="Value">The value.</param>
        /// <param name="unitAbbreviation">The unit abbreviation.</param>
        /// <param name="unitName">Name of the unit.</param>
        /// <param name="unitSymbol">The unit symbol.</param>
        public FloatMeasurement(float? Value, string unitAbbreviation, string unitName, string unitSymbol)
        {
            Data = Value;
            UnitOfMeasure = new Unit(unitAbbreviation, unitName, unitSymbol);
        }

        public override string ToString()
        {
            // A missing value renders as an empty string, even when a unit is set.
            if (Data.HasValue)
            {
                // The symbol is appended with no space, e.g. 12.5 with "°" gives "12.5°". The
                // number uses the current culture.
                return (UnitOfMeasure != null) ? Data.Value + UnitOfMeasure.Symbol : Data.Value.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the Unit of measure.
        /// </summary>
        /// <returns>The Unit of measure.</returns>
        public Unit GetUnitOfMeasure()
        {
            return UnitOfMeasure;
        }
    }

}
