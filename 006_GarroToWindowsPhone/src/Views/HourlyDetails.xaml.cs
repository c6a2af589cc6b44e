/*
 * Shows one hourly forecast entry from the MainViewModel found in the page's DataContext, and lets
 * the app bar's back and next buttons step through the entries. OnNavigatedTo captures the view
 * model and tags the ad section. Each click moves the view model's active hourly index by one,
 * then SetupAppBarButtons enables or disables both buttons from the view model's availability
 * flags.
 */
using System;
using System.Windows;
using GarroTo.Windows.Phone.Resources;
using GarroTo.Windows.Phone.ViewModels;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace GarroTo.Windows.Phone.Views
{
    public partial class HourlyDetails : PhoneApplicationPage
    {
        #region Fields

        /// <summary>
        /// Stays null if DataContext is not a MainViewModel; every handler then returns early and
        /// does nothing.
        /// </summary>
        private MainViewModel _viewModel;

        #endregion Fields

        public HourlyDetails()
        {
            InitializeComponent();

            Loaded += OnLoaded;
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            _viewModel = DataContext as MainViewModel;

            if (_viewModel == null) return;

            _viewModel.Advertisement480X80.Section = "hourly-detail";
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_viewModel == null)
                return;

            SetupAppBarButtons();
        }

        private void AppBarBackButton_Click(object sender, EventArgs e)
        {
            // Buttons are disabled at the end of the hourly forecast period.
            if (_viewModel == null)
                return;

            if (!_viewModel.IsPreviousHourlyPageAvailable)
                return;

            // This runs only when the view model reports a previous entry, so an active index of 3
            // becomes SetActiveHourly(2).
            var activeIndex = _viewModel.ActiveHourlyIndex;
            activeIndex--;

            _viewModel.SetActiveHourly(activeIndex);

            // Availability is checked again after the move, so the button turns off once the first
            // or last entry is reached.
            SetupAppBarButtons();
        }

        private void AppBarNextButton_Click(object sender, EventArgs e)
        {
            if (_viewModel == null)
                return;

            if (!_viewModel.IsNextHourlyPageAvailable)
                return;

            var activeIndex = _viewModel.ActiveHourlyIndex;
            activeIndex++;

            _viewModel.SetActiveHourly(activeIndex);

            SetupAppBarButtons();
        }

        private void AdSpotControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The parameter is set before RefreshAd so that the ad request includes it.
            AdSpotControl.SetParameter("skymotion", "2");
            AdSpotControl.RefreshAd();
        }

        private void SetupAppBarButtons()
        {
            if (_viewModel == null)
                return;

            (ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = _viewModel.IsPreviousHourlyPageAvailable;
            (ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = _viewModel.IsNextHourlyPageAvailable;

            (ApplicationBar.Buttons[0] as ApplicationBarIconButton).Text = AppResources.Back;
            (ApplicationBar.Buttons[1] as ApplicationBarIconButton).Text = AppResources.Next;
        }
    }
}
