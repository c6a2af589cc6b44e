using GarroTo.Windows.Models;

namespace GarroTo.Windows.Contracts.Services
{
    /// <summary>
    /// The app's message boxes; the bool answers are the user's OK.
    /// </summary>
    public interface IDialogService
    {
        void ShowErrorPrompt(string errorMessage);
        void ShowMustHaveLocationDialog();
        void ShowPromptForPushNotification(LocationModel homeLocation);
        void ShowPromptUserForRating();
        bool ShowPromptForLocationServiceAuthorization();
        bool ShowRemoveLocationDialog();
    }
}
