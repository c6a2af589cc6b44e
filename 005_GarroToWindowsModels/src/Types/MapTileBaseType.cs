/*
 * Two map base tile kinds: Aerial is 0 and Road is 1.
 */
namespace GarroTo.Windows.Models.Types
{
    public enum MapTileBaseType
    {
        Aerial = 0,
        Road
    }
}
