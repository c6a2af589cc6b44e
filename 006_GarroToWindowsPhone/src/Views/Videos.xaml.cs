/*
 * Backs a video list page with the VideoViewModel found in its DataContext. Each navigation names
 * the ad section, asks the view model for its videos, and listens for IsLoading changes to show or
 * hide the loading bar. OnNavigatedFrom detaches that handler. Picking a list entry passes it to
 * the play command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using GarroTo.Windows.Phone.ViewModels;
using GarroTo.Store.Models;

namespace GarroTo.Windows.Phone.Views
{
    public partial class Videos
    {
        /*----------------Private Members-------------*/
        private VideoViewModel _viewModel;

        /*----------------Public Methods---------------*/
        public Videos()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            _viewModel = DataContext as VideoViewModel;

            if (_viewModel == null)
            {
                return;
            }

            _viewModel.Advertisement480X80.Section = "video";

            // GetVideos is called before the handler is attached, so an IsLoading change raised
            // synchronously inside it is not seen by this page.
            _viewModel.GetVideos();

            // The handler is added on every navigation and removed in OnNavigatedFrom.
            _viewModel.PropertyChanged += OnPropertyChanged;
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= OnPropertyChanged;
            }
            base.OnNavigatedFrom(e);
        }

        private void VideosListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems == null)
            {
                return;
            }

            if (e.AddedItems.Count == 0)
            {
                return;
            }

            // Only the first added item is played; an item that is not a VideoModel becomes null
            // and still goes to CanExecute.
            var video = e.AddedItems[0] as VideoModel;

            if (_viewModel.OnPlayVideoCommand.CanExecute(video))
            {
                _viewModel.OnPlayVideoCommand.Execute(video);
            }
        }

        private void AdSpotControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            AdSpotControl.SetParameter("skymotion", "2");

            AdSpotControl.RefreshAd();
        }  
        
        
        //Event Handlers
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsLoading changes toggle the progress bar; other properties are ignored.
            if (e.PropertyName == "IsLoading")
            {
                var isLoading = _viewModel.IsLoading;

                LoadingProgressBar.Visibility = isLoading
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }
    }
}
