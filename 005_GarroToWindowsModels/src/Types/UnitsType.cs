namespace GarroTo.Windows.Models.Types
{
    public enum UnitsType
    {
        /// <summary>
        /// Imperial is 0, so an unset value means Imperial.
        /// </summary>
        Imperial = 0,
        Metric,
        // English and Celsius are the callers' names for Imperial and Metric.
        English = Imperial,
        Celsius = Metric
    }
}
