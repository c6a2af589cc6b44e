/*
 * Carries one LifestyleIndexModel reference, null until a sender assigns it.
 */
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Messages
{
    public class PreferredLifestyleTypeMessage
    {
        public LifestyleIndexModel Lifestyle { get; set; }
    }
}
