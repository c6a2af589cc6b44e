/*
 * A renderer's stages in ascending order: Uninitialized (0), Initializing (1) and Initialized (2).
 */
namespace GarroTo.Windows.Models.Types
{
    public enum RendererState
    {
        Uninitialized = 0,
        Initializing,
        Initialized
    }
}
