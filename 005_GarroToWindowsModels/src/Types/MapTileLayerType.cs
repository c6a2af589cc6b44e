namespace GarroTo.Windows.Models.Types
{
    public enum MapTileLayerType
    {
        /// <summary>
        /// None is 0, so an unset value selects no layer; later members number implicitly in
        /// declared order.
        /// </summary>
        None = 0,
        L2Radar,
        WorldSat,
        SatConUs,
        CanRad,
        JapanRad,
        NwEuroRad,
        NordicRad,
    }
}
