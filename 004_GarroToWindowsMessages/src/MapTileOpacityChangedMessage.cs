/*
 * Carries one double opacity value with no range enforced; it defaults to 0.0.
 */
namespace GarroTo.Windows.Messages
{
    public class MapTileOpacityChangedMessage
    {
        public double MapTileOpacity { get; set; }
    }
}
