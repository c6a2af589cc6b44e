/*
 * Enumerates the language choices, and code elsewhere compares their integer values to plain int
 * language IDs.
 */
namespace GarroTo.Windows.Api.Common.Localization
{
    /// <summary>
    /// The list of supported languages.
    /// </summary>
    public enum LanguageTypes
    {
        /// <summary>
        /// Unknown is 0 and English is 1, and Utility.IsDefaultLanguage checks an int ID against
        /// English; inserting a member earlier would renumber the ones after it.
        /// </summary>
        Unknown,
        English,
        Spanish,
        French,
        Danish,
        Portuguese,
        Dutch,
        Norwegian,
        Italian,
        German,
        Swedish,
        Finnish,
        Hkutf,
        Simutf,
        Taiutf,
        Argentinian,
        LatinSpanish,
        Slovak,
        Romanian,
        Czech,
        Hungarian, 
        Polish,
        Catalan,
        Brazillian,
        Hindi,
        Russian,
        Arabic,
        Greek,
        UKEnglish,
        Japanese,
        Korean,
        Turkish,     
        FrenchCanadian,
        Hebrew,
        Slovenian,
        Ukrainian,
        Indonesian
    }
}
