namespace GarroTo.Windows.Models.Types
{
    public enum WeatherUnitTypes
    {
        /// <summary>
        /// Default is a third choice, 2, apart from Imperial and Metric; UnitsType has no such
        /// member.
        /// </summary>
        Imperial = 0,
        Metric = 1,
        Default = 2
    }
}
