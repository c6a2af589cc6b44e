using System;


namespace GarroTo.Windows.Models.Types
{
    /// <summary>
    /// Flags lets values combine, e.g. Home | CurrentGps is 6, so test membership with HasFlag or
    /// masks.
    /// </summary>
    [Flags()]
    public enum LocationType
    {
        Default = 1,
        Home = 2,
        CurrentGps = 4
    }
}
