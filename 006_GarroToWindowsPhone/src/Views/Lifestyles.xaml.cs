/*
 * Loads lifestyle data for the view model's active location each time the page is navigated to,
 * and tags the shared ad model with this page's section.
 */
using System.Windows;
using System.Windows.Controls;
using GarroTo.Windows.Models;
using GarroTo.Windows.Phone.Controls;
using GarroTo.Windows.Phone.ViewModels;
using Microsoft.Phone.Controls;

namespace GarroTo.Windows.Phone.Views
{
    public partial class Lifestyles : PhoneApplicationPage
    {
        #region Fields

        private LifestylesViewModel _viewModel;

        #endregion Fields


        public Lifestyles()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            _viewModel = DataContext as LifestylesViewModel;

            if (_viewModel == null) return;

            _viewModel.Advertisement480X80.Section = "lifestyle";

            // OnNavigatedTo also runs on back navigation, so the data is requested again for
            // whichever location is active at that moment.
            _viewModel.GetLifestyles(_viewModel.ActiveLocation.LocationId);
        }

        private void AdSpotControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            AdSpotControl.SetParameter("skymotion", "2");
            AdSpotControl.RefreshAd();
        }
    }
}
