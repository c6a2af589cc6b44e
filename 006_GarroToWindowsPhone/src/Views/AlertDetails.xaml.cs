/*
 * Code-behind for the alert detail page: when its ad control loads, it sets the section and
 * skymotion parameters and then refreshes the ad.
 */
using Microsoft.Phone.Controls;

namespace GarroTo.Windows.Phone.Views
{
   public partial class AlertDetails : PhoneApplicationPage
   {
      public AlertDetails()
      {
         InitializeComponent();
      }

      private void AdSpotControl_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
      {
         AdSpotControl.SetParameter("section", "alert-detail");
         AdSpotControl.SetParameter("skymotion", "2");

         AdSpotControl.RefreshAd();
      }
   }
}
