/*
 * An empty contract: it declares no members for an implementer.
 */
namespace GarroTo.Windows.Contracts.ViewModels
{
    public interface IVideoViewModel
    {
    }
}
