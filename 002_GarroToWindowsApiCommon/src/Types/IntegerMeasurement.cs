/*
 * Holds an optional integer together with a Unit, and also exposes each Unit field as a flat
 * string property. XmlSerializer skips UnitOfMeasure because of XmlIgnore, and it reads and writes
 * the four Unit* properties instead. ToString joins the number, or a question mark when Data is
 * null, with the unit symbol.
 */
using System.Xml.Serialization;
using GarroTo.Windows.Api.Common.Measurements;

namespace GarroTo.Windows.Api.Common.Types
{
    public class IntegerMeasurement
    {
        public int? Data { get; set; }

        [XmlIgnore]
        public Unit UnitOfMeasure { get; set; }
        public string UnitAbbreviation
        {
            get
            {
                // Returns an empty string when no Unit is attached, so callers never receive null
                // from the missing object itself.
                return (UnitOfMeasure != null) ? UnitOfMeasure.Abbreviation : string.Empty;   
            }
            set
            {
                // An empty Unit is created on demand, so the four Unit* setters can run in any
                // order and all write into one Unit.
                if (UnitOfMeasure == null)
                    UnitOfMeasure = new Unit();

                UnitOfMeasure.Abbreviation = value;
            }
        }
        public string UnitName 
        { 
            get 
            {
                return (UnitOfMeasure != null) ? UnitOfMeasure.Name : string.Empty; 
            }
            set
            {
                if (UnitOfMeasure == null)
                    UnitOfMeasure = new Unit();

                UnitOfMeasure.Name = value;
            }
        }
        public string UnitPlural 
        { 
            get 
            {
                return (UnitOfMeasure != null) ? UnitOfMeasure.Plural : string.Empty; 
            }
            set
            {
                if (UnitOfMeasure == null)
                    UnitOfMeasure = new Unit();

                UnitOfMeasure.Plural = value;
            }
        }
        public string UnitSymbol 
        { 
            get 
            {
                return (UnitOfMeasure != null) ? UnitOfMeasure.Symbol : string.Empty; 
            }
            set
            {
                if (UnitOfMeasure == null)
                    UnitOfMeasure = new Unit();

                UnitOfMeasure.Symbol = value;
            }
        }
        public string DisplayValue 
        { 
            get
            {
                return ToString();
            }
        }

        public IntegerMeasurement()
        {
            this.UnitOfMeasure = new Unit();
        }

        public IntegerMeasurement(int? Value)
        {
            Data = Value;
            UnitOfMeasure = new Unit();
        }

        /// <summary>
        /// The given Unit is stored as it is, and it may be null; the Unit* getters then return
        /// empty strings until a setter creates one.
        /// </summary>
        public IntegerMeasurement(int? Value, Unit unit)
        {
            Data = Value;
            UnitOfMeasure = unit;
        }

        public IntegerMeasurement(int? Value, string unitAbbreviation, string unitName, string unitSymbol)
        {
            Data = Value;
            UnitOfMeasure = new Unit(unitAbbreviation, unitName, unitSymbol);
        }

        /// <summary>
        /// Data 5 with Symbol "°" gives "5°", and a null Data with the same symbol gives "?°".
        /// </summary>
        public override string ToString()
        {
            return Data.HasValue ? string.Format("{0}{1}", Data.Value.ToString(), UnitOfMeasure.Symbol ) : string.Format("{0}{1}", "?", UnitOfMeasure.Symbol);
        }
    }
}
