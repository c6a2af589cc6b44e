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
        // The app's names for the layers above; the server knows a layer by the names above.
        Radar = L2Radar,
        Satellite = WorldSat,
        ChannelVisible = SatConUs,
        CanadianRadar = CanRad,
        JapanRadar = JapanRad,
        EuropeRadar = NwEuroRad,
        NordicRadar = NordicRad,
        Wind,
        PrecipitationType,
    }
}
