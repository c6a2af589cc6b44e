/*
 * Mirrors the SettingsViewModel taken from DataContext into the page's controls and turns control
 * events back into view-model commands. On navigation it names the ad section and sets the two
 * list pickers from the stored settings; their selection handlers then run the units and follow-me
 * commands. The GPS and live tile toggles first write the flag into Settings and then run the
 * matching command with the same value. The push notification toggle only broadcasts an
 * IsToastEnabledMessage through the MvvmLight messenger. The remaining buttons hand off to the
 * phone's email and browser tasks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Phone.Localization;
using GarroTo.Windows.Phone.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Phone.Views
{
    public partial class Settings
    {
        /*----------------Private Members-------------*/
        private SettingsViewModel _viewModel;

        /*----------------Public Methods---------------*/
        public Settings()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            _viewModel = DataContext as SettingsViewModel;

            if (_viewModel == null)
            {
                return;
            }

            _viewModel.Advertisement480X80.Section = "settings";

            // Index 0 stands for Imperial and 1 for Metric, the same mapping
            // UnitsListPicker_OnSelectionChanged reads back: Imperial settings select 0, any other
            // unit type selects 1.
            UnitsListPicker.SelectedIndex = _viewModel != null && _viewModel.Settings.UnitType == UnitsType.Imperial
                ? 0
                : 1;

            // For follow-me the mapping differs: index 1 means enabled and 0 means disabled.
            FollowMeListPicker.SelectedIndex = _viewModel.Settings.IsFollowMeEnabled
                ? 1
                : 0;
        }

        private void SettingsLocationServicesToggleSwitch_Checked(object sender, RoutedEventArgs e)
        {
            // The flag is written to Settings before the command runs, so Settings already holds
            // the new value then; the unchecked handler does the same with false.
            _viewModel.Settings.IsGpsEnabled = true;

            if (_viewModel.OnGpsToggledCommand.CanExecute(true))
            {
                _viewModel.OnGpsToggledCommand.Execute(true);
            }
        }

        private void SettingsLocationServicesToggleSwitch_Unchecked(object sender, RoutedEventArgs e)
        {
            _viewModel.Settings.IsGpsEnabled = false;

            if (_viewModel.OnGpsToggledCommand.CanExecute(false))
            {
                _viewModel.OnGpsToggledCommand.Execute(false);
            }
        }

        private void SettingsLiveTileToggleSwitch_OnChecked(object sender, RoutedEventArgs e)
        {
            _viewModel.Settings.IsLiveTileEnabled = true;

            if (_viewModel.OnLiveTileToggledCommand.CanExecute(true))
            {
                _viewModel.OnLiveTileToggledCommand.Execute(true);
            }
        }

        private void SettingsLiveTileToggleSwitch_OnUnchecked(object sender, RoutedEventArgs e)
        {
            _viewModel.Settings.IsLiveTileEnabled = false;

            if (_viewModel.OnLiveTileToggledCommand.CanExecute(false))
            {
                _viewModel.OnLiveTileToggledCommand.Execute(false);
            }
        }

        private void PushNotificationsToggleSwitch_OnChecked(object sender, RoutedEventArgs e)
        {
            // Toast state goes out as a messenger broadcast rather than a view-model command;
            // whatever registered for IsToastEnabledMessage receives true here and false in the
            // unchecked handler.
            Messenger.Default.Send(new IsToastEnabledMessage { IsToastEnabled = true });
        }

        private void PushNotificationsToggleSwitch_OnUnchecked(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Send(new IsToastEnabledMessage { IsToastEnabled = false });
        }

        private void ContactSupportEmailButton_OnClick(object sender, RoutedEventArgs e)
        {
            var emailComposeTask = new EmailComposeTask
                {
                    To = "support@forecast.example",
                    Subject = "GarroTo for Windows Phone 8"
                };

            emailComposeTask.Show();
        }

        private void PrivacyHyperlinkButton_OnClick(object sender, RoutedEventArgs e)
        {
            var webBrowserTask = new WebBrowserTask
                {
                    Uri = new Uri("http://m.forecast.example/en/privacy/winphone8", UriKind.Absolute)
                };

            webBrowserTask.Show();
        }

        private void EulaHyperlinkButton_OnClick(object sender, RoutedEventArgs e)
        {
            var webBrowserTask = new WebBrowserTask
                {
                    Uri = new Uri("http://m.forecast.example/en/terms/winphone8", UriKind.Absolute)
                };

            webBrowserTask.Show();
        }

        private void UnitsListPicker_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
            {
                return;
            }

            if (UnitsListPicker == null)
            {
                return;
            }

            var selectedIndex = UnitsListPicker.SelectedIndex;

            // These two checks skip the command when the picked index already matches the stored
            // unit type, such as a selection made by OnNavigatedTo from Settings: Imperial with
            // index 0 or Metric with index 1 returns here.
            if (selectedIndex == 0 && _viewModel.Settings.UnitType == UnitsType.Imperial)
            {
                return;
            }

            if (selectedIndex == 1 && _viewModel.Settings.UnitType == UnitsType.Metric)
            {
                return;
            }
            
            // The command gets true for Metric (index 1) and false for Imperial (index 0).
            _viewModel.OnUnitsToggledCommand.Execute(selectedIndex == 1);
        }

        private void FollowMeListPicker_OnSelectionChangedListPicker_OnSelectionChanged(object sender,
                                                                                        SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
            {
                return;
            }

            if (FollowMeListPicker == null)
            {
                return;
            }

            var selectedIndex = FollowMeListPicker.SelectedIndex;

            // There is no check against the stored value here, so each added selection runs the
            // command; index 1 passes true to enable follow-me and index 0 passes false.
            _viewModel.OnFollowMeToggledCommand.Execute(selectedIndex == 1);
        }

        private void AdSpotControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            AdSpotControl.SetParameter("skymotion", "2");

            AdSpotControl.RefreshAd();
        }
    }
}
