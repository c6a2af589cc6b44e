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
        Default = 2,
        // The callers' names for the same three choices: System, All and Both mean "the app's
        // setting" (Default); Inches means Imperial.
        System = Default,
        All = Default,
        Both = Default,
        Inches = Imperial
    }
}
