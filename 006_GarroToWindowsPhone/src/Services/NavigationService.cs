/*
 * Page navigation for the app. Each Navigate call first reports the page to the ITrackingService
 * resolved from SimpleIoc, which therefore has to be registered. It then navigates the root frame
 * to a URI under /Views/.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GarroTo.Windows.Contracts.Services;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.Phone.Controls;

namespace GarroTo.Windows.Phone.Services
{
    public class NavigationService : INavigationService
    {        
        /// <summary>
        /// If the root visual is not a Frame, a new PhoneApplicationFrame is created on every
        /// access.
        /// </summary>
        private static Frame RootFrame
        {
            get
            {
                var rootFrame = Application.Current.RootVisual as Frame;
                if (rootFrame == null)
                {
                    rootFrame = new PhoneApplicationFrame();
                }
                return rootFrame;
            }
        }

        public void Navigate(Type type, object parameter)
        {
            var trackingService = SimpleIoc.Default.GetInstance<ITrackingService>();
            trackingService.TrackPageNavigation(type.ToString(), "");
            // The URI is "/Views/" + type.Name + parameter with no separator, so parameter has to
            // carry ".xaml" and any query string: MainPage with ".xaml?id=3" gives
            // "/Views/MainPage.xaml?id=3". Tracking here records the full type name.
            RootFrame.Navigate(new Uri(@"/Views/" + type.Name + parameter, UriKind.Relative));
            
        }

        public void Navigate(string pageName)
        {
            var trackingService = SimpleIoc.Default.GetInstance<ITrackingService>();
            trackingService.TrackPageNavigation(pageName, "");
            // This overload adds ".xaml" itself, so pageName is the bare page name.
            RootFrame.Navigate(new Uri(@"/Views/" + pageName + ".xaml", UriKind.Relative));
        }

        public bool CanGoBack()
        {
            return RootFrame.CanGoBack;
        }

        public void GoBack()
        {
             RootFrame.GoBack();  
        }
    }
}
