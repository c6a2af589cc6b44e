/*
 * Carries one LanguageModel reference, null until assigned, with no validation performed.
 */
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Messages
{
    public class LanguageChangedMessage
    {
        public LanguageModel Language { get; set; }
    }
}
