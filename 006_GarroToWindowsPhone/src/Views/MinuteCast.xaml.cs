/*
 * Shows the view model's MinuteCastIntervals either in a circle control or in a list grid, with an
 * address box for finding and adding locations. OnLoaded takes a MainViewModel from DataContext,
 * awaits its street address lookup and sets up the app bar, then subscribes to PropertyChanged;
 * OnNavigatedFrom unsubscribes. Pressing Enter or tapping the search button asks the view model
 * for suggestions. Choosing a suggestion adds it as a location through the ILocationViewModel
 * registered in SimpleIoc. The two app bar buttons switch between circle and list, moving the
 * branding panel and changing the ad section. The back key closes an open results list before it
 * leaves the page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GarroTo.Windows.Phone.Resources;
using GarroTo.Windows.Phone.ViewModels;
using GarroTo.Windows.Models;
using GarroTo.Windows.Contracts.ViewModels;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.ComponentModel;
using System.Globalization;
namespace GarroTo.Windows.Phone.Views
{
    public partial class MinuteCast : PhoneApplicationPage
    {
        /// <summary>
        /// Null until OnLoaded runs, and stays null if DataContext is not a MainViewModel;
        /// OnNavigatedFrom checks for null before unsubscribing.
        /// </summary>
        private MainViewModel _viewModel;

        public MinuteCast()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }
        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            _viewModel = DataContext as MainViewModel;
            if (_viewModel != null)
            {
                // Awaited before the subscription below, so property changes raised during the
                // lookup are not handled by this page.
                await _viewModel.GetStreetAddressFromLatLong();
                // The app bar lines below start the page in circle mode, with button 0 (circle)
                // disabled and button 1 (list) enabled, the same state AppBarCircleButton_OnClick
                // leaves.
                _viewModel.SetMinuteCastRefreshTime(1);
                (ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = false;
                (ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = true;
                (ApplicationBar.Buttons[0] as ApplicationBarIconButton).Text = AppResources.circle;
                (ApplicationBar.Buttons[1] as ApplicationBarIconButton).Text = AppResources.List;
                // Removed first, in case the page was left and shown again during the lookup.
                _viewModel.PropertyChanged -= OnPropertyChanged;
                _viewModel.PropertyChanged += OnPropertyChanged;
            }
        }
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            // The view model outlives the page; OnLoaded adds the handler again when the page is
            // shown again.
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= OnPropertyChanged;
            }
            base.OnNavigatedFrom(e);
        }
        /// <summary>
        /// Handles back key press.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // A visible results list means a search is open. Back closes it and restores the
            // address that focusing the text box cleared.
            if (this.MinuteCastSearchResultsListBox.Visibility == Visibility.Visible)
            {
                // With no active location yet there is no address to restore.
                if (_viewModel.ActiveLocation != null)
                {
                    MinuteCastAddressTextBox.Text = _viewModel.ActiveLocation.Address;
                }
                MinuteCastSearchResultsListBox.Visibility = Visibility.Collapsed;
                // Cancelling keeps the page in place, so a single back press only closes the list.
                e.Cancel = true;
            }
            else
                base.OnBackKeyPress(e);
        }
        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Enter submits the typed text like the search button; marking it handled stops
            // further processing, and other keys go to the base page.
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                var input = MinuteCastAddressTextBox.Text;
                _viewModel.RequstLocationSuggestions(input);
                e.Handled = true;
            }
            else
                base.OnKeyDown(e);
        }
        private void AppBarCircleButton_OnClick(object sender, EventArgs e)
        {
            // In circle mode the branding panel sits in grid row 5, right-aligned, with margins of
            // 11 on the right and 40 at the bottom. List mode puts it back in row 1, left-aligned,
            // with zero margin.
            Grid.SetRow(MinuteCastBrandingPanel, 5);
            MinuteCastBrandingPanel.HorizontalAlignment = HorizontalAlignment.Right;
            MinuteCastBrandingPanel.Margin = new Thickness(0, 0, 11, 40);
            MinuteCastCircle.SetToDefaults();
            MinuteCastListGrid.Visibility = Visibility.Collapsed;
            MinuteCastCircleGrid.Visibility = Visibility.Visible;
            (ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = false;
            (ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = true;
            // The ad section follows the visible view. RefreshAd comes after SetParameter so the
            // new ad uses that section.
            AdSpotControl.SetParameter("section", "minutecastcircle");
            AdSpotControl.RefreshAd();
        }

        private void AppBarListButton_OnClick(object sender, EventArgs e)
        {
            Grid.SetRow(MinuteCastBrandingPanel, 1);
            MinuteCastBrandingPanel.HorizontalAlignment = HorizontalAlignment.Left;
            MinuteCastBrandingPanel.Margin = new Thickness(0);
            MinuteCastCircleGrid.Visibility = Visibility.Collapsed;
            MinuteCastListGrid.Visibility = Visibility.Visible;
            (ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = true;
            (ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = false;
            AdSpotControl.SetParameter("section", "minutecastlist");
            AdSpotControl.RefreshAd();
        }
        private void MinuteCastAddressTextBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // Clearing on focus lets the user type a new query straight away. OnBackKeyPress or a
            // new ActiveLocation puts an address back.
            MinuteCastAddressTextBox.Text = "";
            MinuteCastSearchResultsListBox.Visibility = Visibility.Visible;
        }

        private void MinuteCastAddressTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void MiunteCastAddressSearchButton_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            var input = MinuteCastAddressTextBox.Text;
            _viewModel.RequstLocationSuggestions(input);
        }
        private async void MinuteCastSearchResultsListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Deselection also raises this event, with no added items, so nothing is done then.
            if (e.AddedItems.Count != 0)
            {
                var location = (GeoLocationModel)e.AddedItems[0];
                // The location is added through the container's ILocationViewModel, not through
                // _viewModel; the text box is refreshed later by the ActiveLocation handler.
                var mainViewModel = SimpleIoc.Default.GetInstance<ILocationViewModel>();
                if (mainViewModel != null)
                {
                    // Parsed with the invariant culture, so "47.6" reads as 47.6 even on a phone
                    // whose culture uses a comma as its decimal separator.
                    var geoLat = Convert.ToDouble(location.Lat, CultureInfo.InvariantCulture);
                    var geoLong = Convert.ToDouble(location.Lon, CultureInfo.InvariantCulture);
                    await mainViewModel.AddLocation(geoLat, geoLong, location.Name);
                    // The list closes only after AddLocation completes, and only when the
                    // container returned a view model.
                    MinuteCastSearchResultsListBox.Visibility = Visibility.Collapsed;
                }
            }

        }
        
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ActiveLocation":
                    // Only a non-empty address replaces the text, so a location without an address
                    // leaves the current text in place.
                    if (_viewModel != null && _viewModel.ActiveLocation != null && !string.IsNullOrEmpty(_viewModel.ActiveLocation.Address))
                    {
                        MinuteCastAddressTextBox.Text = _viewModel.ActiveLocation.Address;
                    }
                    break;
                case "MinuteCastIntervals":
                    // Clearing first makes reassigning the same collection instance still count as
                    // a change for the control.
                    MinuteCastCircle.ItemSource = null;
                    MinuteCastCircle.ItemSource = _viewModel.MinuteCastIntervals;
                    break;
            }
        }

        private void AdSpotControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // These parameters set the initial ad. The section matches the circle view that
            // OnLoaded shows first.
            AdSpotControl.SetParameter("section", "minutecastcircle");
            AdSpotControl.SetParameter("skymotion", "6");
            AdSpotControl.RefreshAd();
        }

    }
}
