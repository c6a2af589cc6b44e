/*
 * Page that re-initializes its AlertsViewModel each time it is navigated to and sets up an ad
 * control for the alerts section.
 */
using GarroTo.Windows.Phone.ViewModels;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;

namespace GarroTo.Windows.Phone.Views
{
   public partial class Alerts : PhoneApplicationPage
   {
       private AlertsViewModel _viewModel;

      public Alerts()
      {
         InitializeComponent();
      }

       /// <summary>
       /// Refresh the data context, which will cause the location lists to be rebuilt
       /// </summary>
       protected override void OnNavigatedTo(NavigationEventArgs e)
       {
           base.OnNavigatedTo(e);

           // OnNavigatedTo runs on every visit, including back navigation, so Initialize runs
           // again each time, not only when the page is first built.
           _viewModel = DataContext as AlertsViewModel;
           if (_viewModel != null)
           {
               _viewModel.Initialize();
           }
       }

       private void AdSpotControl_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
       {
           AdSpotControl.SetParameter("section", "alerts");
           AdSpotControl.SetParameter("skymotion", "2");

           // Parameters are set first so the refreshed ad uses them.
           AdSpotControl.RefreshAd();
       }
   }
}
