/*
 * Holds a text with its own ID and a LanguageID number.
 */
namespace GarroTo.Windows.Api.Common.Localization
{
    public class Phrase
    {
        public int ID { get; set; }
        public int LanguageID { get; set; }
        public string Text { get; set; }
    }
}
