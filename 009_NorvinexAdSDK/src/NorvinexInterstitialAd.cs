/*
 * Fetches and displays a full-screen interstitial ad. getInterstitial requests an ad using a copy
 * of the global parameters plus "tp=3" and a per-instance random "n". It accepts only non-empty
 * responses whose Norvinex-Status header is "6200", stores the HTML in mHtml and raises
 * InterstitialRecevied. show, which needs mHtml to be set first, builds a Popup hosting a
 * WebBrowser, hooks the frame's back-key and orientation events, sizes the popup to the screen and
 * renders mHtml once the browser is loaded. Navigation from the ad page either closes the popup,
 * is let through, or counts as a click that opens the dialer or the external browser.
 * removeInterstitial unhooks, detaches and closes everything, and popupLocker serializes it with
 * show.
 */
using System;
using System.Diagnostics;
using Microsoft.Phone.Controls;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Windows.Controls.Primitives;

using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;

namespace Norvinex.AdSDK
{
    public class NorvinexInterstitialAd 
	{
        /// <summary>
        /// Fixed for the instance's lifetime. It is sent as "n" and recognised in redirect URLs to
        /// tell the ad's own close navigation apart from a click.
        /// </summary>
        private int mNext = new Random().Next();
        public event EventHandler InterstitialRecevied;
        public event EventHandler InterstitialFailed;
        public event EventHandler InterstitialClosed;
        public event EventHandler InterstitialClicked;
        public event EventHandler InterstitialLeavingApp;

        private string mHtml;
        readonly private Object popupLocker = new Object();
        private Popup mPopup;
        private WebBrowser mBrowser;

        public void getInterstitial(string adSpaceId)
        {
            if (string.IsNullOrEmpty(adSpaceId))
            {
                Debug.WriteLine("[Norvinex] adSpaceId for Interstitial is Empty");
                return;
            }
            // Copying keeps the interstitial's ad space and custom parameters out of the shared
            // AdManager.parameters.
            Parameters interstitialParams = new Parameters(AdManager.parameters);
            interstitialParams.adSpace = adSpaceId;
            interstitialParams.addCustomParameter("tp", "3");
            interstitialParams.addCustomParameter("n", mNext.ToString());
            // A null placeholder makes NetworkHelper look up the app's LayoutRoot if it needs to
            // host its user-agent probe browser.
            NetworkHelper.CallNorvinexServerAndParse(delegate(WebHeaderCollection headers, string response, object not_used)
            {
                try
                {
                    if (null != headers)
                    {
                        foreach (string key in headers)
                        {
                            Debug.WriteLine("[Norvinex]" + key + ": " + headers[key]);
                        }
                    }
                    // After a failed download, headers is null while response holds the error
                    // text, so the indexer throws and the catch below reports the failure.
                    if (string.IsNullOrEmpty(response) || null == headers["Norvinex-Status"] || headers["Norvinex-Status"] != "6200")
                    {
                        if (null != InterstitialFailed)
                            InterstitialFailed(this, new EventArgs());
                        return;
                    }
                    // The check is case-sensitive, so only a lowercase "<html" counts as a full
                    // document. Anything else is wrapped in a minimal page.
                    if (!response.Contains("<html"))
                        response = "<html><body>" + response + "</body></html>";
                    // Each successful response replaces the stored HTML, so show always renders
                    // the latest ad received.
                    mHtml = response;
                    if (null != InterstitialRecevied)
                        InterstitialRecevied(this, null);
                    Debug.WriteLine(response);
                }
                catch (Exception) // don't crash the application on norvinex SDK error
                {
                    if (null != InterstitialFailed)
                        InterstitialFailed(this, null);
                }
            }, interstitialParams, null);
        }

        public void show()
        {
            lock (popupLocker)
            {
                if (string.IsNullOrEmpty(mHtml))
                {
                    Debug.WriteLine("[Norvinex] Empty HTML from interstitial, have you heard anything from AdReceived event?");
                    return;
                }
                // A second show while the popup is open does nothing, so handlers are not
                // subscribed twice.
                if ((null != mPopup) && mPopup.IsOpen) return; // Popup is already showing
                mPopup = new Popup();
                mBrowser = new WebBrowser();

                // The event hooks and the parenting into LayoutRoot only happen when the root
                // visual is a PhoneApplicationFrame.
                if (Application.Current.RootVisual is PhoneApplicationFrame)
                {
                    (Application.Current.RootVisual as PhoneApplicationFrame).BackKeyPress +=
                        new EventHandler<CancelEventArgs>(NorvinexInterstitialAd_BackKeyPress);
                    (Application.Current.RootVisual as PhoneApplicationFrame).OrientationChanged +=
                        new EventHandler<OrientationChangedEventArgs>(NorvinexInterstitialAd_OrientationChanged);
                    try
                    {
                        // When no LayoutRoot panel is found, the popup stays without a parent, and
                        // setSizesAccordingToOrientation then offsets it for the system tray
                        // itself.
                        var lr = NorvinexAdView.RecursiveFindChildByName<object>(Application.Current.RootVisual, "LayoutRoot");
                        if (lr is Panel)
                            (lr as Panel).Children.Add(mPopup);
                    }
                    catch { }
                }
                setSizesAccordingToOrientation((Application.Current.RootVisual as PhoneApplicationFrame).Orientation);
                // The HTML is injected from Loaded because NavigateToString is called only once
                // the browser has loaded.
                mBrowser.Loaded += new RoutedEventHandler(wb_Loaded);
                mBrowser.Navigating += new EventHandler<NavigatingEventArgs>(wb_Navigating);
                mPopup.Child = mBrowser;
                mPopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Sizes the popup and browser to the root visual minus a 30-pixel strip when the system
        /// tray is visible. With a 480×800 render size and a visible tray, landscape gives a width
        /// of 770 and a height of 480, and portrait gives a height of 770 and a width of 480.
        /// </summary>
        private void setSizesAccordingToOrientation(PageOrientation orientation)
        {
            if (null == mPopup) return;

            int InterstitialOffset = 0;
            try
            {
                // If querying the tray throws, the offset stays 0 and the popup covers the full
                // size.
                InterstitialOffset = SystemTray.IsVisible ? 30 : 0;
            }
            catch { }
    
            // Matches Landscape, LandscapeLeft and LandscapeRight by name. All other orientations
            // take the portrait branch.
            if (orientation.ToString().ToLower().Contains("land"))
            {
                if (null == mPopup.Parent)
                    mPopup.HorizontalOffset = InterstitialOffset; // If the popup is not attached to a parent, we must offset it by itself.
                mPopup.Width = mBrowser.Width = Application.Current.RootVisual.RenderSize.Height - InterstitialOffset;
                mPopup.Height = mBrowser.Height = Application.Current.RootVisual.RenderSize.Width;
            }
            else
            {
                if (null == mPopup.Parent)
                    mPopup.VerticalOffset = InterstitialOffset; // If the popup is not attached to a parent, we must offset it by itself.
                mPopup.Height = mBrowser.Height = Application.Current.RootVisual.RenderSize.Height - InterstitialOffset;
                mPopup.Width = mBrowser.Width = Application.Current.RootVisual.RenderSize.Width;
            }
        }

        private void NorvinexInterstitialAd_OrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            Debug.WriteLine("[Norvinex] Interstitial Ad Got Orientation Changed: " + e.Orientation.ToString());
            setSizesAccordingToOrientation(e.Orientation);
        }
        /// <summary>
        /// While the popup is open, the back press is cancelled so the page stays put and only the
        /// ad closes. The handler removes itself before removeInterstitial unhooks the rest.
        /// </summary>
        void NorvinexInterstitialAd_BackKeyPress(object sender, CancelEventArgs e)
        {
            try
            {
                Debug.WriteLine("[Norvinex] Interstitial Ad Got The Back Key Press");
                if (mPopup.IsOpen)
                    e.Cancel = true;
                (sender as PhoneApplicationFrame).BackKeyPress -= new EventHandler<CancelEventArgs>(NorvinexInterstitialAd_BackKeyPress);           
                removeInterstitial();
            }
            catch { }
        }
        /// <summary>
        /// Checks run in order. A redirect URL carrying this instance's n closes the ad. An
        /// "actionpage" URL is allowed to load in place. Anything else is treated as a click that
        /// leaves the app.
        /// </summary>
        private void wb_Navigating(object sender, NavigatingEventArgs e)
        {
            string url = e.Uri.ToString();
            // For example, with mNext 12345 a navigation to ".../redirect?n=12345" only closes the
            // popup and raises no click events.
            if (url.Contains("redirect") && url.Contains(mNext.ToString()))
            {
                removeInterstitial();
                return;
            }

            if (url.Contains("actionpage"))
                return;
            // Only a URL that begins with "tel:" opens the dialer, with the prefix stripped to
            // give the number.
            if (url.IndexOf("tel:") == 0)
            {
                if (null != InterstitialClicked)
                    InterstitialClicked(this, null);
                if (null != InterstitialLeavingApp)
                    InterstitialLeavingApp(this, null);
                PhoneCallTask task = new PhoneCallTask();
                task.PhoneNumber = url.Replace("tel:", "");
                try
                {
                    // A failure to launch the dialer is swallowed, and the popup is removed either
                    // way.
                    task.Show();
                }
                catch { }
                removeInterstitial();
            }
            else
            {
                if (null != InterstitialClicked)
                    InterstitialClicked(this, null);
                if (null != InterstitialLeavingApp)
                    InterstitialLeavingApp(this, null);
                // Any other destination opens in the phone's browser with the original URI.
                WebBrowserTask task = new WebBrowserTask();
                task.Uri = e.Uri;
                try
                {
                    task.Show();
                }
                catch { }
                removeInterstitial();
            }
        }
        
        private void wb_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as WebBrowser).NavigateToString(mHtml);
        }

        /// <summary>
        /// Unhooks the frame events, detaches and closes the popup, and raises InterstitialClosed
        /// even when no popup exists. Setting mPopup to null makes the next show build a fresh
        /// popup.
        /// </summary>
        private void removeInterstitial()
        {
            lock (popupLocker)
            {
                try
                {
                    (Application.Current.RootVisual as PhoneApplicationFrame).BackKeyPress -= 
                        new EventHandler<CancelEventArgs>(NorvinexInterstitialAd_BackKeyPress);
                    (Application.Current.RootVisual as PhoneApplicationFrame).OrientationChanged -= 
                        new EventHandler<OrientationChangedEventArgs>(NorvinexInterstitialAd_OrientationChanged);
                }
                catch
                {
                    Debug.WriteLine("[Norvinex] Error Removing Interstitial Events");
                }

                if (null != mPopup)
                {
                    // The parent is assumed to be the LayoutRoot panel the popup was added to in
                    // show.
                    if (null != mPopup.Parent)
                        (mPopup.Parent as Panel).Children.Remove(mPopup);
                    mPopup.IsOpen = false;
                }
                if (null != InterstitialClosed)
                    InterstitialClosed(this, null);
                mPopup = null;
            }

        }
    }
}
