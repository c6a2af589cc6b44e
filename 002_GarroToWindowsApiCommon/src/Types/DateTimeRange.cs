using System;

namespace GarroTo.Windows.Api.Common.Types
{
    /// <summary>
    /// Start and End are not ordered or checked, so an End before Start gives negative values
    /// below.
    /// </summary>
    public class DateTimeRange
    {
        public DateTimeRange()
        {

        }

        public DateTimeRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        /// <summary>
        /// Duration of the time span.
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                // Negative when End precedes Start.
                return End.Subtract(Start);
            }
        }

        /// <summary>
        /// Total number of Days that the time span represents.
        /// </summary>
        public int Days
        {
            get
            {
                // Whole days only; remaining hours are dropped.
                return Duration.Days;
            }
        }

        /// <summary>
        /// Total number of Hours that that time span represents.
        /// </summary>
        public int Hours
        {
            get
            {
                // Whole hours only, e.g. 2 days 5 hours 40 minutes gives 53.
                return ((Duration.Days * 24) + Duration.Hours);
            }
        }
    }
}
