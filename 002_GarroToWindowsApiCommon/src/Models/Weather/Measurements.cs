namespace GarroTo.Windows.Api.Models.Weather.Misc
{
    /// <summary>
    /// A value with its unit as the API sends it. NumericValue is the same value; callers read
    /// either name.
    /// </summary>
    public class Measurement
    {
        public double? Value { get; set; }
        public string Unit { get; set; }

        public double? NumericValue
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// One reading in both unit systems.
    /// </summary>
    public class Measurements
    {
        public Measurement Metric { get; set; }
        public Measurement Imperial { get; set; }
    }

    /// <summary>
    /// A text in the requested language and in English.
    /// </summary>
    public class LocalizedText
    {
        public string Localized { get; set; }
        public string English { get; set; }
    }

    public class WindDirection : LocalizedText
    {
        public int? Degrees { get; set; }
    }
}
