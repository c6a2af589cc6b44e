using System;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Localization.Phone;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using Microsoft.Phone.Controls;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.Phone.Tasks;
using System.Windows;

namespace GarroTo.Windows.Services.Phone
{
    /// <summary>
    /// Wraps the phone's modal MessageBox so view models can ask the user for input without
    /// touching UI types; each confirmation returns true only for OK.
    /// </summary>
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Displays a message in a message box.
        /// </summary>
        /// <param name="message">The message that will be shown in the message box.</param>
        public void ShowDialog(string message)
        {
            MessageBox.Show(message);
        }

        public void ShowEulaMustAgreeDialog()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Shows a message box that informs the user that there is no selected location
        /// and the app must have a selected location to function. Basically, there are no
        /// registered locations.
        /// </summary>
        public void ShowMustHaveLocationDialog()
        {
            // A fresh resource lookup is built on every call, so the text follows the current
            // localized resources each time the box is shown.
            var aLocalizedResources = new LocalizedResources();
            // Only an OK button is offered, so the result is ignored and the call just blocks
            // until the box is dismissed.
            MessageBox.Show(
                aLocalizedResources["ALocationIsRequiredToUseThisApplication"],
                "",
                MessageBoxButton.OK);
        }

        /// <summary>
        /// Prompts the user for permission to use toast notifications for weather warnings and
        /// precipitation alerts. This method will also send an <see cref="IsToastEnabledMessage"/>
        /// through the messenger if the user gives permission by clicking OK on the
        /// prompt.
        /// </summary>
        /// <remarks>
        /// If the user gives permission, this method will also register the push notification
        /// channel with the push notification service.
        /// </remarks>
        /// <param name="homeLocation">The user's home <see cref="LocationModel"/> that will be 
        /// registered with the push notification service.</param>
        public void ShowPromptForPushNotification(LocationModel homeLocation)
        {
            var aLocalizedResources = new LocalizedResources();
            var aMessageBoxResult = MessageBox.Show(
                aLocalizedResources["AllowToastNotificationsPhrase"],
                "",
                MessageBoxButton.OKCancel);
            // Cancel, the back key or any other result leaves toasts untouched: no message is sent
            // and no channel is registered.
            if (aMessageBoxResult != MessageBoxResult.OK)
            {
                return;
            }
            // The message is sent before registration, so listeners learn toasts are enabled even
            // if the registration that follows throws.
            var aIsToastEnabledMessage = new IsToastEnabledMessage { IsToastEnabled = true };
            Messenger.Default.Send(aIsToastEnabledMessage);
            // The push service is resolved from the IoC container at call time, so it must be
            // registered before the user can answer OK.
            var aPushNotificationService = SimpleIoc.Default.GetInstance<IPushNotificationService>();
            aPushNotificationService.RegisterChannelUriWithService(homeLocation);
        }

        /// <summary>
        /// Shows a dialog that prompts the user to rate the app in the Windows App Store.
        /// </summary>
        public void ShowPromptUserForRating()
        {
            var aLocalizedResources = new LocalizedResources();
            var aMessageBoxResult = MessageBox.Show(
                aLocalizedResources["PhrasePleaseRateApp"],
                aLocalizedResources["RateThisApp"],
                MessageBoxButton.OKCancel);

            // The prompt date is recorded whether the user accepts or declines, so either answer
            // counts as having been asked.
            var aRatingsPromptDateMessage = new RatingsPromptDateChangedMessage
            {
                RatingsPromptDateTime = DateTime.Now
            };
            Messenger.Default.Send(aRatingsPromptDateMessage);
            if (aMessageBoxResult != MessageBoxResult.OK)
            {
                return;
            }
            // The store review page only opens after OK, and only after the prompt date has
            // already been sent.
            var aTask = new MarketplaceReviewTask { };
            aTask.Show();
        }

        /// <summary>
        /// Shows a message box for when the user must authorize the app to use their 
        /// device's location service.
        /// </summary>
        /// <returns>True if the user authorized the use of their device's location
        /// service; otherwise, false if they denied the use of their device's location
        /// service.</returns>
        public bool ShowPromptForLocationServiceAuthorization()
        {
            var aLocalizedResources = new LocalizedResources();
            var aMessageBoxResult = MessageBox.Show(
                aLocalizedResources["PhraseUseCurrentLocation"],
                aLocalizedResources["AuthorizationRequired"],
                MessageBoxButton.OKCancel);
            // Any result other than OK, including the back key, counts as a refusal.
            return aMessageBoxResult == MessageBoxResult.OK;
        }

        /// <summary>
        /// Shows a message box to delete a location in the ManageLocations view.
        /// </summary>
        /// <returns>True if the user consents to removeing the location; otherwise, false
        /// if the user does not consent to remove the location.</returns>
        public bool ShowRemoveLocationDialog()
        {
            var aLocalizedResources = new LocalizedResources();
            var aMessageBoxResult = MessageBox.Show(
                aLocalizedResources["PhraseConfirmDeleteLocation"],
                aLocalizedResources["RemoveLocation"],
                MessageBoxButton.OKCancel);
            return aMessageBoxResult == MessageBoxResult.OK;
        }

        /// <summary>
        /// The title is a fixed English string, unlike the other dialogs, which take theirs from
        /// localized resources.
        /// </summary>
        public void ShowErrorPrompt(string errorMessage)
        {
            // Any exception from MessageBox.Show is swallowed, so a failure to show the error
            // never reaches the caller.
            try
            {
                MessageBox.Show(errorMessage, "Error", MessageBoxButton.OK);
            }
            catch (Exception)
            {
                
            }
        }
    }
}
