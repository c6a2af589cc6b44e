/*
 * Pairs a High and a Low measurement, and both stay null until assigned.
 */
using System;

namespace GarroTo.Windows.Api.Common.Types
{
    public class Range
    {
        public IMeasurement High { get; set; }
        public IMeasurement Low { get; set; }

        public Range()
        { }
}
}
