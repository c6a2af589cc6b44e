/*
 * Builds ad-server request URLs from a Parameters object, downloads them asynchronously with
 * WebClient and hands the response headers and body to a caller-supplied callback. Before a
 * request, if AdManager.needUserAgent is set and the code is not running in the designer, it adds
 * a hidden WebBrowser to the visual tree whose script reports navigator.userAgent through
 * ScriptNotify. That value is stored in AdManager.parameters and in isolated storage. When the
 * passed parameters had no user agent yet, the request is deferred and reissued from the
 * ScriptNotify handler. An X-NORVINEX-AID response header is persisted and copied into the
 * parameters as "aid", and send3rdPartyEvent issues notification requests whose results are
 * ignored.
 */
using System;
using System.Diagnostics;
using Microsoft.Phone.Controls;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.IO.IsolatedStorage;
using System.ComponentModel;

namespace Norvinex.AdSDK
{
    internal static class NetworkHelper
    {
        private const string DEMO_SERVER = "http://adserver-demo.adplatform.example/ads/wap/adrequest";
        private static string testUrl = "http://server06.adplatform.example/aspx/demo/3d-tilt/index.html";

        private static bool test = false;

        public static void CallNorvinexServerAndParse(Action<WebHeaderCollection, string, object> callback, Parameters parameters, object placeholder)
        {
            // The user-agent probe runs only while AdManager asks for it, and never inside the
            // designer, where no browser can run.
            if ((AdManager.needUserAgent) && !DesignerProperties.IsInDesignTool)
            {
                // Clearing the flag before the probe lets the recursive call from ScriptNotify
                // skip this block and go straight to the request instead of creating a second
                // browser.
                AdManager.needUserAgent = false;
                // Captured before the probe starts: it records whether this request has to wait
                // for the browser's answer.
                bool needAdRefresh = string.IsNullOrEmpty(parameters.userAgent);
                AdManager.needUserAgent = false;
                WebBrowser wb = new WebBrowser();
                wb.Visibility = System.Windows.Visibility.Collapsed;
                wb.IsScriptEnabled = true;
                // Once the collapsed browser is loaded, it renders a tiny page whose onload
                // handler sends the user agent back to the app.
                wb.Loaded += new RoutedEventHandler(delegate(object sender, RoutedEventArgs e)
                {
                    (sender as WebBrowser).NavigateToString("<html><head><script language=\"JavaScript\" type=\"text/JavaScript\">function printUA() {window.external.notify(navigator.userAgent);}</script></head><body onload=\"printUA();\"></body></html>");
                });
                wb.ScriptNotify += new EventHandler<NotifyEventArgs>(delegate(object sender, NotifyEventArgs e)
                {
                    try
                    {
                        // The value goes to the shared AdManager.parameters, not to the parameters
                        // object passed in, and is also saved so later Parameters instances pick
                        // it up in addUserAgent.
                        AdManager.parameters.userAgent = e.Value;
                        IsolatedStorageSettings appSettings = IsolatedStorageSettings.ApplicationSettings;
                        if (appSettings.Contains(Parameters.USER_AGENT_STORAGE_KEY))
                        {
                            appSettings[Parameters.USER_AGENT_STORAGE_KEY] = e.Value;
                        }
                        else
                            appSettings.Add(Parameters.USER_AGENT_STORAGE_KEY, e.Value);
                        appSettings.Save();
                        ((placeholder as NorvinexAdPlaceHolder).LayoutRoot as Panel).Children.Remove(wb);
                        Debug.WriteLine("[Norvinex] User agent received from browser: " + e.Value);
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine("[Norvinex] Error receiving user agent from browser: " + ex.Message);
                    }
                    // This sits outside the try, so a deferred request is reissued even if storing
                    // the user agent or removing the browser failed.
                    if (needAdRefresh)
                        CallNorvinexServerAndParse(callback, parameters, placeholder);
                });

                // The browser must be in the visual tree for Loaded to fire. It goes into the
                // placeholder's LayoutRoot panel, or else into the app's LayoutRoot if that
                // element is a Panel.
                if (null != placeholder)
                    ((placeholder as NorvinexAdPlaceHolder).LayoutRoot as Panel).Children.Add(wb);
                else
                {
                    try
                    {
                        object lr = NorvinexAdView.RecursiveFindChildByName<object>(Application.Current.RootVisual, "LayoutRoot");
                        if (lr is Panel)
                            (lr as Panel).Children.Add(wb);
                    }
                    catch
                    {
                        Debug.WriteLine("[Norvinex] cannot find Layoutroot");
                    }
                }
                // With no known user agent, the request stops here and resumes from the
                // ScriptNotify handler. If a stored agent exists, the request proceeds now with
                // it.
                if (string.IsNullOrEmpty(parameters.userAgent))
                    return;
            }
            try
            {
                string url = createRequestUrl(parameters);
                Uri uri = new Uri(url);

                // Adapts the raw download result to the caller's callback. On a failed download
                // the error message replaces the body and headers are null, so callers must check
                // headers and not just the body.
                Action<WebHeaderCollection, string, Exception> resultHandler = delegate(WebHeaderCollection headers, string result, Exception exception)
                {
                    if (null != exception)
                    {
                        Debug.WriteLine("[Norvinex] Server Error: " + exception.Message);
                        result = exception.Message;
                    }
                    if ((null != headers) && !string.IsNullOrEmpty(headers["X-NORVINEX-AID"]))
                    {
                        // Store NORVINEX id and save it for off-line uses
                        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
                        // Kept in isolated storage under the same key that
                        // Parameters.addNorvinexId reads, so the id survives restarts.
                        settings["NorvinexId"] = headers["X-NORVINEX-AID"];
                        settings.Save();
                        // Later requests built from this same Parameters object carry the
                        // server-assigned id.
                        parameters.parametersMap["aid"] = headers["X-NORVINEX-AID"];
                    }
                    callback(headers, result, placeholder);
                };
                downloadUri(uri, resultHandler, parameters);
            }
            catch (Exception ex)
            {
                // Errors such as a malformed server URL are only logged here, and the callback is
                // never invoked.
                Debug.WriteLine("[Norvinex] Server call error: " + ex.Message);
            }
        }
        internal static string createRequestUrl(Parameters parameters)
        {
            string url = "";
            // The test flag switches every request to the fixed demo page.
            if (test)
                url = testUrl;
            else
                url = parameters.serverUrl ?? DEMO_SERVER;
            if (!string.IsNullOrEmpty(url) && (url.IndexOf("http") != 0))
                url = "http://" + url;
            if (parameters.parametersMap.Count > 0)
            {
                url += "?";
                foreach (string pairKey in parameters.parametersMap.Keys)
                {
                    // Each pair ends with "&", so the cb parameter appended next always follows a
                    // separator.
                    url += pairKey + "=" + System.Net.HttpUtility.UrlEncode(parameters.parametersMap[pairKey]) + "&";
                }
            }
            // The current tick count makes each URL unique so cached responses are not reused.
            url += "cb=" + DateTime.Now.Ticks;
            return url;
        }
        /// <summary>
        /// The integer value is what reaches the server: FAIL 0, REQUEST 1, IMPRESSION 2, CLICK 3.
        /// </summary>
        internal enum ThirdPartyEvent
        {
            FAIL,
            REQUEST,
            IMPRESSION,
            CLICK
        }
        internal static void send3rdPartyEvent(ThirdPartyEvent event_type, string correlator, Parameters parameters)
        {
            // Local time as day-month-year with milliseconds, URL-encoded because it contains
            // spaces and colons.
            string stime = System.Net.HttpUtility.UrlEncode(string.Format("{0:dd-MM-yyyy HH:mm:ss.fff}", DateTime.Now));
            string url = null;
            if (!string.IsNullOrEmpty(parameters.notificationServerUrl))
            {
                url = parameters.notificationServerUrl;
            }
            else
            {
                // Without a dedicated notification URL, the base is the ad server URL cut before
                // "/wap/". For example, host/ads/wap/adrequest gives
                // host/ads/notification?event=...
                string surl = parameters.serverUrl ?? DEMO_SERVER;
                int wap = surl.IndexOf("/wap/");
                url = wap < 0 ? surl : surl.Substring(0, wap); // an address without /wap/ is the base itself
            }
            url += "/notification?" +
                "event=" + ((int)event_type).ToString() +
                "&correlator=" + System.Net.HttpUtility.UrlEncode(correlator) +
                "&time=" + stime;
            // No response handler is passed, so the result and any failure of the notification are
            // discarded apart from the debug log.
            downloadUri(new Uri(url), null, parameters);
        }
        
        /// <summary>
        /// Issues one GET per call on a new WebClient. The completion handler reports either the
        /// body and response headers, or the exception with both left null.
        /// </summary>
        private static void downloadUri(Uri url, Action<WebHeaderCollection, string, Exception> response, Parameters parameters)
        {
            WebClient client = new WebClient();
            // The header is only set when a user agent is known. Otherwise WebClient's default is
            // sent.
            if (!string.IsNullOrEmpty(parameters.userAgent))
                client.Headers[HttpRequestHeader.UserAgent] = parameters.userAgent;
            client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(
                delegate(object sender, DownloadStringCompletedEventArgs e)
            {
                string result = null;
                Exception ex = null;
                WebHeaderCollection headers = null;
                try
                {
                    // Reading Result on a failed or cancelled download throws, which routes the
                    // error into ex and skips reading the headers.
                    result = e.Result;
                    headers = (sender as WebClient).ResponseHeaders;
                }
                catch (Exception e_) { Debug.WriteLine("[Norvinex] Download Uri Error: " + e_.Message); ex = e_; }

                if (null != response)
                {
                    response(headers, result, ex);
                }
            });
            Debug.WriteLine("[Norvinex] Download uri: " + url);
            client.DownloadStringAsync(url);
        }
    }
}
