using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Models.Helpers
{
    /// <summary>
    /// The LocationType flags that the live tiles test a location for.
    /// </summary>
    public static class LocationModelType
    {
        public const LocationType Home = LocationType.Home;
        public const LocationType Current = LocationType.Current;
    }
}
