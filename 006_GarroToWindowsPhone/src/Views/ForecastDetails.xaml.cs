/*
 * Shows one forecast from a list held by the shared MainViewModel and lets the user step backward
 * and forward through it with two app bar buttons. Each navigation to the page takes the view
 * model from DataContext and tags the 480x80 advertisement with a section. Loaded then sets up the
 * buttons, and every handler returns early while no view model is present. After each step the
 * buttons are refreshed from the view model's availability flags, so a button is disabled whenever
 * there is no page in that direction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using GarroTo.Windows.Phone.ViewModels;
using GarroTo.Windows.Phone.Resources;
using GalaSoft.MvvmLight;

namespace GarroTo.Windows.Phone.Views
{
    public partial class ForecastDetails
    {
        /// <summary>
        /// Stays null until OnNavigatedTo finds a MainViewModel in DataContext.
        /// </summary>
        MainViewModel _viewModel;

        public ForecastDetails()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // The "as" cast gives null when DataContext is unset or of another type, and then
            // nothing on the page is wired up.
            _viewModel = DataContext as MainViewModel;
            if (_viewModel == null) return;
            _viewModel.Advertisement480X80.Section = "daily-detail";
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The buttons are set up only once a view model is present; otherwise they are left as
            // they are.
            if (_viewModel == null) return;
            SetupAppBarButtons();
        }

        private void AppBarBackButton_Click(object sender, EventArgs e)
        {
            if (_viewModel == null) return;
            if (!_viewModel.IsPreviousForecastPageAvailable)
            {
                return;
            }
            // For example, with ActiveForecastIndex 3 the view model is asked for index 2. The
            // availability check above is the only guard on the new index here.
            int indexOfTheNewForecast = _viewModel.ActiveForecastIndex;
            indexOfTheNewForecast--;
            _viewModel.SetActiveForecast(indexOfTheNewForecast);
            SetupAppBarButtons();
        }

        private void AppBarNextButton_Click(object sender, EventArgs e)
        {
            if (_viewModel == null) return;
            if (!_viewModel.IsNextForecastPageAvailable)
            {
                return;
            }
            // For example, index 3 becomes 4, guarded only by IsNextForecastPageAvailable.
            int indexOfTheNewForecast = _viewModel.ActiveForecastIndex;
            indexOfTheNewForecast++;
            _viewModel.SetActiveForecast(indexOfTheNewForecast);
            SetupAppBarButtons();
        }

        private void AdSpotControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            AdSpotControl.SetParameter("skymotion", "2");
            AdSpotControl.RefreshAd();
        }

        /// <summary>
        /// Reaches the buttons by position and treats the first as back and the second as next.
        /// Their enabled state comes from the view model's flags, and their texts are reapplied
        /// from AppResources on each call. The cast throws if either button is not an
        /// ApplicationBarIconButton.
        /// </summary>
        private void SetupAppBarButtons()
        {
            if (_viewModel == null) return;
            ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = _viewModel.IsPreviousForecastPageAvailable;
            ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = _viewModel.IsNextForecastPageAvailable;

            ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).Text = AppResources.Back;
            ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).Text = AppResources.Next;
        }
    }
}
