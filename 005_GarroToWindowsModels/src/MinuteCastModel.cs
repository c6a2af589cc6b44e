/*
 * Groups minute-level forecast data into a phrase pair, summaries of minute ranges and per-minute
 * intervals, with minutes, times and thresholds all held as text.
 */
using System.Collections.ObjectModel;

namespace GarroTo.Windows.Models
{
    public class MinuteCastPhraseModel
    {
        public string Phrase { get; set; }
        public string Phrase60 { get; set; }
    }

    public class MinuteCastSummaryModel
    {
        public string StartMinute { get; set; }
        public string EndMinute { get; set; }
        public string CountMinute { get; set; }
        public string MinuteText { get; set; }
        public string MinutesText { get; set; }
    }

    public class MinuteCastIntervalModel
    {
        public string StartDateTime { get; set; }
        public string StartEpochDateTime { get; set; }
        public string Minute { get; set; }
        public string Dbz { get; set; }
        public string ShortPhrase { get; set; }
        public string DisplayTime { get; set; }
        public string Color { get; set; }
        /// <summary>
        /// Red, Green and Blue are separate ints beside the Color string, and nothing here keeps
        /// them in step.
        /// </summary>
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
        public string Icon { get; set; } 
        public string PrecipitationType { get; set; }
        public string Threshold { get; set; }
    }

    public class MinuteCastModel
    {
        public MinuteCastPhraseModel Phrases { get; set; }
        public ObservableCollection<MinuteCastSummaryModel> Summaries { get; set; }
        public ObservableCollection<MinuteCastIntervalModel> Intervals { get; set; }

        /// <summary>
        /// Creates the phrase object and both collections up front so callers can add items without
        /// null checks. ObservableCollection raises CollectionChanged on each add or remove, which
        /// lets bound views update, but replacing a whole collection through its setter does not
        /// raise that event.
        /// </summary>
        public MinuteCastModel()
        {
            Phrases = new MinuteCastPhraseModel();
            Summaries = new ObservableCollection<MinuteCastSummaryModel>();
            Intervals = new ObservableCollection<MinuteCastIntervalModel>();
        }
    }
}
