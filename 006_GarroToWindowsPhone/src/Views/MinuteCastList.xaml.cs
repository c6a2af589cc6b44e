/*
 * Once loaded, the page asks the MainViewModel in its DataContext to look up a street address from
 * latitude and longitude, refreshes its ad control, and on an app bar tap sends the navigation
 * service the key MinuteCastCircle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using GarroTo.Windows.Phone.ViewModels;
using GalaSoft.MvvmLight.Ioc;
using GarroTo.Windows.Contracts.Services;

namespace GarroTo.Windows.Phone.Views
{
    public partial class MinuteCastList
    {
        /*----------------Private Members-------------*/
        private MainViewModel _viewModel;

        /*----------------Public Methods---------------*/
        public MinuteCastList()
        {
            InitializeComponent();

            Loaded += OnLoaded;
        }


        //Event Handlers
        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            // When DataContext is not a MainViewModel, the as cast gives null and the address
            // lookup is skipped.
            _viewModel = DataContext as MainViewModel;

            if (_viewModel == null)
            {
                return;
            }

            await _viewModel.GetStreetAddressFromLatLong();
        }

        private void AdSpotControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            AdSpotControl.RefreshAd();
        }

        private void AppBarCircleButton_Click(object sender, EventArgs e)
        {
            // The navigation service is fetched from the SimpleIoc container on each tap instead
            // of being kept in a field.
            var navigationService = SimpleIoc.Default.GetInstance<INavigationService>();

            navigationService.Navigate("MinuteCastCircle");
        }
    }
}
