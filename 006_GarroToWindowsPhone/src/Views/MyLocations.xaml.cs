/*
 * Drives a saved-locations page from the LocationViewModel found in its DataContext. Between
 * OnNavigatedTo and OnNavigatedFrom the page listens to the view model's PropertyChanged and shows
 * the loading bar only while IsLoading is true. Taps on the add button, the list and an edit
 * button become view-model commands. Initialize is called first when a needed command is null, and
 * CanExecute is checked before Execute. Editing also moves to the EditLocation page through the
 * navigation service taken from SimpleIoc.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using GarroTo.Windows.Phone.Localization;
using GarroTo.Windows.Phone.ViewModels;
using GarroTo.Windows.Models;
using GalaSoft.MvvmLight.Ioc;
using GarroTo.Windows.Contracts.Settings;
using GarroTo.Windows.Contracts.Services;

namespace GarroTo.Windows.Phone.Views
{
    public partial class MyLocations
    {
        /*----------------Private Members-------------*/
        private LocationViewModel _viewModel;

        /*----------------Public Methods---------------*/
        public MyLocations()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            _viewModel = DataContext as LocationViewModel;

            if (_viewModel != null)
            {
                // Each navigation to the page adds the handler, and OnNavigatedFrom removes it, so
                // the progress bar catches up with what changed while the page was away.
                _viewModel.PropertyChanged += OnPropertyChanged;
                LoadingProgressBar.Visibility = _viewModel.IsLoading ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (_viewModel != null)
            {
                // Detaching here pairs with the attach in OnNavigatedTo, so handlers do not pile
                // up across repeated visits.
                _viewModel.PropertyChanged -= OnPropertyChanged;
            }
            base.OnNavigatedFrom(e);
        }

        private void AddLocationButton_OnTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The view model makes its commands when it is created; Initialize makes them again if
            // they are missing.
            if(_viewModel.OnLocationTappedCommand == null)
            {
                _viewModel.Initialize();
            }

            if (_viewModel.OnAddLocationClickedCommand.CanExecute(null))
            {
                _viewModel.OnAddLocationClickedCommand.Execute(null);
            }
        }

        private void SavedLocationsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change with nothing added, such as a cleared selection, returns without
            // running a command.
            if (e.AddedItems == null)
            {
                return;
            }

            if (e.AddedItems.Count == 0)
            {
                return;
            }

            // Only the first added item is used; anything that is not a LocationModel becomes null
            // and is still passed to CanExecute.
            var location = e.AddedItems[0] as LocationModel;

            if(_viewModel.OnLocationTappedCommand == null)
            {
                _viewModel.Initialize();
            }

            if (_viewModel.OnLocationTappedCommand.CanExecute(location))
            {
                _viewModel.OnLocationTappedCommand.Execute(location);
            }
        }

        private void EditLocationButton_OnClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
            {
                return;
            }

            // Each edit button carries its location key in Tag; a Tag that is not a string gives a
            // null key.
            var locationKey = button.Tag as string;

            if (_viewModel == null)
                return;

            if(_viewModel.OnLocationSelectedCommand == null)
            {
                _viewModel.Initialize();
            }

            if (_viewModel.OnLocationSelectedCommand.CanExecute(locationKey))
            {
                _viewModel.OnLocationSelectedCommand.Execute(locationKey);
            }

            // Navigation to EditLocation happens even when CanExecute returned false and the
            // command did not run.
            var navigationService = SimpleIoc.Default.GetInstance<INavigationService>();

            navigationService.Navigate("EditLocation");
        }

        private void AdSpotControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Both parameters are set ahead of RefreshAd so they are in place when the ad is
            // refreshed.
            AdSpotControl.SetParameter("section", "locations");
            AdSpotControl.SetParameter("skymotion", "2");

            AdSpotControl.RefreshAd();
        }


        //Event Handlers
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property names are ignored; the bar follows IsLoading alone.
            if(e.PropertyName == "IsLoading")
            {
                var isLoading = _viewModel.IsLoading;

                LoadingProgressBar.Visibility = isLoading
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }
    }
}
