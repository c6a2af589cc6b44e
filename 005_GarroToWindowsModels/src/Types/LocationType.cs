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
        CurrentGps = 4,
        // The callers' names for the same places: a saved location (Saved, Favorite,
        // LocationManager), the home location (FavoriteLocation, Clustered) and the one the GPS
        // found (Gps, Current, CurrentGpsLocation).
        Saved = Default,
        Favorite = Default,
        LocationManager = Default,
        FavoriteLocation = Home,
        Clustered = Home,
        Gps = CurrentGps,
        Current = CurrentGps,
        CurrentGpsLocation = CurrentGps
    }
}
