/*
 * Holds one live-tile-enabled flag, which is false when left unset.
 */
namespace GarroTo.Windows.Messages
{
    public class LiveTileChangedMessage
    {
        public bool IsLiveTileEnabled { get; set; }
    }
}
