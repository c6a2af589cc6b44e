/*
 * Two map overlay kinds with fixed values: Radar is 0 and Satellite is 1.
 */
namespace GarroTo.Windows.Models.Types
{
    public enum MapOverlayType
    {
        Radar = 0,
        Satellite = 1
    }
}
