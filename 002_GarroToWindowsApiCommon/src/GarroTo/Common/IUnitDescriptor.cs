namespace GarroTo.Common
{
    /// <summary>
    /// This interface suppports all the basic methods for describing a unit.
    /// </summary>
    public interface IUnitDescriptor
    {
        /// <summary>
        /// Read-only unit description: abbreviation, name, symbol and plural form.
        /// </summary>
        string Abbreviation
        {
            get;
        }

        string Name
        {
            get;
        }

        string Symbol
        {
            get;
        }

        string Plural
        {
            get;
        }
    }
}
