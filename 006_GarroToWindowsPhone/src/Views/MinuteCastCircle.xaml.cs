/*
 * Draws the view model's MinuteCastIntervals in a circle control and offers navigation to a list
 * page. OnLoaded takes a MainViewModel from DataContext, awaits its street address lookup, then
 * subscribes to PropertyChanged; OnNavigatedFrom unsubscribes. Each MinuteCastIntervals change is
 * pushed into the control.
 */
using Microsoft.Phone.Controls;
using System;
using System.Windows;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Phone.ViewModels;
using GalaSoft.MvvmLight.Ioc;
using PropertyChangedEventHandler = System.ComponentModel.PropertyChangedEventHandler;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace GarroTo.Windows.Phone.Views
{
    public partial class MinuteCastCircle : PhoneApplicationPage
    {
        private MainViewModel _viewModel;

        public MinuteCastCircle()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            _viewModel = DataContext as MainViewModel;
            if (_viewModel != null)
            {
                await _viewModel.GetStreetAddressFromLatLong();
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

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "MinuteCastIntervals":
                    // Setting null first makes reassigning the same collection instance still
                    // count as a change for the control.
                    MinuteCastCircleControl.ItemSource = null;
                    MinuteCastCircleControl.ItemSource = _viewModel.MinuteCastIntervals;
                    break;
            }
        }

        private void AdSpotControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            AdSpotControl.RefreshAd();
        }

        private void AppBarListButton_Click(object sender, EventArgs e)
        {
            // The list view here is a separate page, reached through the container's
            // INavigationService by the key "MinuteCastList" rather than by toggling grids in
            // place.
            var navigation = SimpleIoc.Default.GetInstance<INavigationService>();
            navigation.Navigate("MinuteCastList");
        }
    }
}
