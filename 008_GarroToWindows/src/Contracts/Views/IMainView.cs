/*
 * An empty view contract: it declares no members for an implementer.
 */
namespace GarroTo.Windows.Contracts.Views
{
    public interface IMainView
    {
    }
}
