using System.Runtime.Serialization;

namespace GarroTo.Windows.Api.Common.Measurements
{
    /// <summary>
    ///  Represents information about a unit of measure
    /// </summary>
    [DataContract]
    public class Unit
    {
        /// <summary>
        /// Gets or sets the abbreviation.
        /// </summary>
        /// <value>The abbreviation.</value>
        [DataMember]
        public string Abbreviation { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the plural form.
        /// </summary>
        /// <value>The plural.</value>
        [DataMember]
        public string Plural { get; set; }

        /// <summary>
        /// Gets or sets the symbol.
        /// </summary>
        /// <value>The symbol.</value>
        [DataMember]
        public string Symbol { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Unit"/> class.
        /// </summary>
        public Unit()
        {
            // Every field starts as an empty string rather than null, so callers can concatenate
            // the symbol or other fields without null checks.
            Abbreviation = string.Empty;
            Name = string.Empty;
            Plural = string.Empty;
            Symbol = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Unit"/> class.
        /// </summary>
        /// <param name="Abbreviation">The abbreviation.</param>
        /// <param name="Name">The name.</param>
        /// <param name="Symbol">The symbol.</param>
        public Unit(string Abbreviation, string Name, string Symbol)
        {
            // The three-argument form leaves Plural empty.
            this.CreateUnit(Abbreviation, Name, Symbol, string.Empty);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Unit"/> class.
        /// </summary>
        /// <param name="Abbreviation">The abbreviation.</param>
        /// <param name="Name">The name.</param>
        /// <param name="Symbol">The symbol.</param>
        /// <param name="Plural">The plural.</param>
        public Unit(string Abbreviation, string Name, string Symbol, string Plural)
        {
            this.CreateUnit(Abbreviation, Name, Symbol, Plural);
        }

        /// <summary>
        /// Creates the unit.
        /// </summary>
        /// <param name="Abbreviation">The abbreviation.</param>
        /// <param name="Name">The name.</param>
        /// <param name="Symbol">The symbol.</param>
        /// <param name="Plural">The plural.</param>
        private void CreateUnit(string Abbreviation, string Name, string Symbol, string Plural)
        {
            // Values are stored exactly as passed; null arguments stay null here, unlike the
            // parameterless constructor.
            this.Abbreviation = Abbreviation;
            this.Name = Name;
            this.Plural = Plural;
            this.Symbol = Symbol;
        }

    }
}
