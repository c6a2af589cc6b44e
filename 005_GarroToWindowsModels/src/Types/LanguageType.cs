/*
 * Names the languages as the numbers 1 to 36, in the order they are declared.
 */
namespace GarroTo.Windows.Models.Types
{
    public enum LanguageType
    {
        /// <summary>
        /// Starting at 1 leaves 0, the default value of an unset field, with no name. Inserting a
        /// member shifts every value after it.
        /// </summary>
        English = 1,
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
        UkEnglish,
        Japanese,
        Korean,
        Turkish,
        Frenchcanadian,
        Hebrew,
        Slovenian,
        Ukrainian,
        Indonesian
    }
}
