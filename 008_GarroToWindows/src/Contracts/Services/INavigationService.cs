namespace GarroTo.Windows.Contracts.Services
{
    /// <summary>
    /// Navigates the app's frame to a page of Views/ by name.
    /// </summary>
    public interface INavigationService
    {
        void Navigate(string pageName);
    }
}
