/*
 * Carries one DateTime, which defaults to DateTime.MinValue if never set.
 */
using System;

namespace GarroTo.Windows.Messages
{
    public class RatingsPromptDateChangedMessage
    {
        public DateTime RatingsPromptDateTime { get; set; }
    }
}
