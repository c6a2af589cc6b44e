/*
 * Pairs a numeric language id with an ISO code string.
 */
namespace GarroTo.Windows.Models
{
    public class LanguageModel
    {
        public int Id { get; set; }
        public string IsoCode { get; set; }
    }
}
