/*
 * Shows the license terms page and clears the navigation back stack both on arrival and on
 * departure, so the back key cannot reach pages from before it. Two link handlers open the terms
 * and privacy pages in the phone's web browser, and the ad control gets a section parameter before
 * it requests an ad.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace GarroTo.Windows.Phone.Views
{
    public partial class Eula
    {
        public Eula()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Removing entries one at a time until none remain leaves no earlier page reachable
            // with the back key from here.
            while (NavigationService.BackStack.Any())
            {
                NavigationService.RemoveBackEntry();
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // The stack is cleared again before the base call, so the next page does not start
            // with history from before this page.
            while (NavigationService.BackStack.Any())
            {
                NavigationService.RemoveBackEntry();
            }
            base.OnNavigatedFrom(e);
        }

        private void TermsOfUseLinkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // WebBrowserTask opens the absolute address in the system browser, outside the app.
            var webBrowserTask = new WebBrowserTask
            {
                Uri = new Uri("http://m.garroto.example/en/terms/winphone8", UriKind.Absolute)
            };
            webBrowserTask.Show();
        }

        private void PrivacyLinkButton_OnClick(object sender, RoutedEventArgs e)
        {
            var webBrowserTask = new WebBrowserTask
            {
                Uri = new Uri("http://m.garroto.example/en/privacy/winphone8", UriKind.Absolute)
            };
            webBrowserTask.Show();
        }

        private void AdSpotControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The parameter is set before RefreshAd so that the ad request made by the refresh
            // carries it.
            AdSpotControl.SetParameter("section", "terms");
            AdSpotControl.RefreshAd();
        }
    }
}
