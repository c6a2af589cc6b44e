/*
 * Code-behind for the page that edits the LocationViewModel's selected location: its nickname,
 * home status, Start pin and deletion. On each navigation it prefills the nickname, decides
 * whether pinning is allowed and labels and enables the app bar buttons. Each click handler
 * returns when no view model was found, otherwise it checks the matching command's CanExecute
 * before running it; save and set-home then navigate away whether or not the command ran.
 */
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Phone.ViewModels;
using GarroTo.Windows.Phone.Resources;
using Microsoft.Phone.Controls;
using GalaSoft.MvvmLight.Ioc;
using System;
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Phone.Views
{
   public partial class EditLocation : PhoneApplicationPage
   {
      #region Private Fields (1)

      /// <summary>
      /// Taken from DataContext in OnNavigatedTo; every handler checks it for null before use.
      /// </summary>
      private LocationViewModel _viewModel;

      #endregion Private Fields

      #region Constructors (1)

      public EditLocation()
      {
         InitializeComponent();
      }

      #endregion Constructors

      #region Protected Methods (1)

      protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
      {
         base.OnNavigatedTo(e);

         _viewModel = DataContext as LocationViewModel;
         // Set the correct page label value, if we need one...
         if (_viewModel != null && (_viewModel.SelectedLocation != null && _viewModel.SelectedLocation.Nickname != _viewModel.SelectedLocation.DisplayName))
         {
            // The textbox is filled only when the nickname differs from the display name, so a
            // location without its own nickname leaves the box as the page markup set it.
            NicknameTextBox.Text = _viewModel.SelectedLocation.Nickname;
         }
         // Disable the pinning option for disabled GPS
         if (_viewModel != null && (_viewModel.SelectedLocation != null && _viewModel.SelectedLocation.LocationType == LocationType.Gps))
         {
            ISettingsViewModel settingsViewModel = SimpleIoc.Default.GetInstance<ISettingsViewModel>();
            // For a GPS location the checkbox is enabled only when both GPS and follow-me are on
            // in the settings, and disabled otherwise.
            PinToStartCheckBox.IsEnabled = settingsViewModel.GetSettings().IsGpsEnabled && settingsViewModel.GetSettings().IsFollowMeEnabled;
         }
         // Disable the "Pin to Start screen" checkbox in case this  location is already pinned.
         if (_viewModel != null && (_viewModel.SelectedLocation != null))
         {
            // This check runs after the GPS one, so an already pinned location ends with the
            // checkbox disabled even if the GPS settings enabled it.
            bool isPinned = SimpleIoc.Default.GetInstance<ILiveTileService>().GetIsPinned( _viewModel.SelectedLocation);
            if (isPinned)
            {
                PinToStartCheckBox.IsEnabled = false;
            }    
         }

         // Runs after _viewModel is set, since the button states are read from it.
         SetupAppBar();
      }

      #endregion Protected Methods

      #region Private Methods (5)

      /// <summary>
      /// Buttons are addressed by position, index 0 as Save and index 1 as Delete, so reordering
      /// them in the page markup relabels the wrong button. Delete is enabled only for a selected
      /// location that is deletable and not GPS-based.
      /// </summary>
      private void SetupAppBar()
      {
         if (_viewModel == null)
         {
            return;
         }

         ((Microsoft.Phone.Shell.ApplicationBarIconButton)ApplicationBar.Buttons[0]).Text = AppResources.Save;
         ((Microsoft.Phone.Shell.ApplicationBarIconButton)ApplicationBar.Buttons[1]).Text = AppResources.Delete;

         ((Microsoft.Phone.Shell.ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled =
            (_viewModel.SelectedLocation != null) &&
            (_viewModel.IsDeletable && _viewModel.SelectedLocation.LocationType != LocationType.Gps);
      }

      private void AppBarSaveButton_Click(object sender, EventArgs e)
      {
         if (_viewModel == null)
         {
            return;
         }

         // The nickname is read straight from the textbox and becomes the command parameter.
         string nickname = NicknameTextBox.Text;

         // The view model makes its commands when it is created; Initialize makes them again if
         // they are missing.
         if (_viewModel.OnSetNicknameCommand == null)
         {
            _viewModel.Initialize();
         }

         if (_viewModel.OnSetNicknameCommand.CanExecute(nickname))
         {
            _viewModel.OnSetNicknameCommand.Execute(nickname);
         }

         // Navigation happens even when CanExecute refuses the nickname.
         SimpleIoc.Default.GetInstance<INavigationService>().Navigate("MainPage");
      }

      private void AppBarDeleteButton_Click(object sender, EventArgs e)
      {
         if (_viewModel == null)
         {
            return;
         }

         // This handler does not navigate; anything after the deletion is left to the command.
         if (_viewModel.OnDeleteSelectedCommand.CanExecute(null))
         {
            _viewModel.OnDeleteSelectedCommand.Execute(null);
         }
      }

      private void DefaultLocationCheckBox_OnClick(object sender, System.Windows.RoutedEventArgs e)
      {
         if (_viewModel == null)
         {
            return;
         }

         // Take action against our view model
         if (_viewModel.OnSetHomeLocationCommand.CanExecute(null))
         {
           _viewModel.OnSetHomeLocationCommand.Execute(null);
         }

         // Goes to the location list whether or not the home command ran.
         SimpleIoc.Default.GetInstance<INavigationService>().Navigate("MyLocations");

      }

       /// <summary>
       /// Check to see if the pin to start or unpin command is available.  Do the action if possible
       /// </summary>
      private void PinToStartCheckBox_Click(object sender, System.Windows.RoutedEventArgs e)
      {
          if (_viewModel == null)
          {
              return;
          }

          // The selected location is both the CanExecute test value and the execute argument, so a
          // null selection reaches the command unchanged.
          var location = _viewModel.SelectedLocation;
          if (_viewModel.OnPinToStartCommand.CanExecute(location))
          {
              _viewModel.OnPinToStartCommand.Execute(location);
          }
        
      }

      #endregion Private Methods

   }
}
