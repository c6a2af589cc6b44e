namespace GarroTo.Windows.Api.Models.Weather.Indices
{
    /// <summary>
    /// One lifestyle index of a day.
    /// </summary>
    public class DailyIndex
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public double? Value { get; set; }
        public string Category { get; set; }
        public int CategoryValue { get; set; }
        public string Text { get; set; }
    }
}
