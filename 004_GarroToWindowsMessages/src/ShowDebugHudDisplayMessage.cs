/*
 * Holds one debug-HUD-visible flag, which is false when left unset.
 */
namespace GarroTo.Windows.Messages
{
    public class ShowDebugHudDisplayMessage
    {
        public bool IsDebugHudVisible { get; set; }
    }
}
