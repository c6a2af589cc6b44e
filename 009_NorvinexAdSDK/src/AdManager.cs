/*
 * Coordinates ad fetching for every registered placeholder control. Placeholders register on load
 * and unregister on unload. Each fetch copies the placeholder's ad space into one shared
 * Parameters object and passes it to NetworkHelper with Parser.Parse. Refreshing is driven by a
 * threading timer whose callback is sent to the UI dispatcher, so _GetAd and the placeholder list
 * are handled on the UI thread. setRefreshInterval only records the interval, GetAd applies it to
 * the timer, and overlay events pause and resume it.
 */
using System;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Threading;

namespace Norvinex.AdSDK
{
    public static class AdManager
    {
        const ushort MILLISECONDS_IN_SECOND = 1000;
        const ushort MIN_REFRESH_SECONDS = 10; 
        public static event EventHandler NorvinexAdReceived;
        public static event EventHandler NorvinexAdFailed;
        public static event EventHandler NorvinexLeavingApplication;
        public static event EventHandler NorvinexOverlayOpened;
        public static event EventHandler NorvinexOverlayClosed;

        private static object lockObject = new object();
        /// <summary>
        /// -1 means no interval has been set, so GetAd fetches once without the timer; 0 means
        /// rotation is stopped; any positive value is the period in seconds.
        /// </summary>
        internal static short m_secondsBeetwenAdCalls = -1;
        private static List<NorvinexAdPlaceHolder> placeHolders = new List<NorvinexAdPlaceHolder>();
        private static Parameters parametersMap;
        internal static volatile bool needUserAgent = true;
        private static bool userGestureRequiredToOpenAds = false;//default is no gesture required
        
        public static void setGestureRequiredToOpenAds(bool block)
        {
            userGestureRequiredToOpenAds = block;
        }

        public static bool getGestureRequiredToOpenAds()
        {
            return userGestureRequiredToOpenAds;
        }

        /// <summary>
        /// The callback runs on a thread-pool thread, so it queues _GetAd on the UI dispatcher
        /// instead of walking the placeholders itself.
        /// </summary>
        static Timer m_adRotationTimer = new Timer(o => // watch out - timer created but never started
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                _GetAd();
            });
        }); 

        public static void setRefreshInterval(ushort Seconds)
        {
            // Repeating the current value returns at once and leaves the timer as it is.
            if (m_secondsBeetwenAdCalls == Seconds ) return;
            if (Seconds == 0)
            {
                // Zero stops the timer immediately, while the else branch only stores the value.
                m_adRotationTimer.Change(Timeout.Infinite, Timeout.Infinite);
                m_secondsBeetwenAdCalls = 0;
                Debug.WriteLine("[Norvinex] Timer Stoped");
            }
            else
            {
               // A nonzero interval takes effect only on the next GetAd() or overlay close. For
               // example, setRefreshInterval(30) followed by GetAd() fetches at once and then
               // every 30000 ms.
               m_secondsBeetwenAdCalls =(short)Seconds;    
            }
                 
        }

       internal static void addPlaceHolder(NorvinexAdPlaceHolder adPlaceHolder)
        {
            placeHolders.Add(adPlaceHolder);
            Debug.WriteLine("[Norvinex] PlaceHolder added to collection:" + adPlaceHolder.GetHashCode());
        } 

       internal static void removePlaceHolder(NorvinexAdPlaceHolder adPlaceHolder)
        {
            placeHolders.Remove(adPlaceHolder);
            Debug.WriteLine("[Norvinex] PlaceHolder removed from collection:" + adPlaceHolder.GetHashCode());
            // Unregistering the last placeholder clears the files saved under the Norvinex folder
            // through deleteCache.
            if (placeHolders.Count == 0)
            {
                Debug.WriteLine("[Norvinex] No more place holders left - delete cache");
                deleteCache();
            }
        } 

        /// <summary>
        /// Get Request using the new runtime interface
        /// </summary>
        /// <param name="placeholder"> the current placeholder</param>
        public static void GetAd(NorvinexAdPlaceHolder placeholder)
        {
            // Clears the change flag and sets the ad space on the shared parameters before the
            // request, the same steps _GetAd takes for each placeholder.
            parameters.adSpaceChanged = false;
            parameters.adSpace = placeholder.AdSpace;
            NetworkHelper.CallNorvinexServerAndParse(Parser.Parse,parameters,placeholder);
        }

        /// <summary>
        /// call all placeholders to get their Ads
        /// </summary>
        public static void GetAd()
        {       
            // Otherwise the timer restarts with due time 0, so the first fetch happens at once.
            // With an interval of 0 it fires a single time, and with 30 it repeats every 30 * 1000
            // = 30000 ms.
            if (m_secondsBeetwenAdCalls == -1)//just call once when no refresh time was set
                _GetAd();
            else m_adRotationTimer.Change(0, m_secondsBeetwenAdCalls == 0 ? System.Threading.Timeout.Infinite : m_secondsBeetwenAdCalls * MILLISECONDS_IN_SECOND);
        }

        private static void _GetAd()
        {
            // Because one Parameters object is shared, its ad space is overwritten before each
            // call, and placeholders without an ad space are skipped with a debug message.
            foreach (NorvinexAdPlaceHolder ph in placeHolders)
            {
                if (String.IsNullOrEmpty(ph.AdSpace))
                {
                    Debug.WriteLine("[Norvinex] AdSpace property was not set to placeholder, ad will not be fetched");
                    continue;
                }               
                parameters.adSpaceChanged = false;
                parameters.adSpace = ph.AdSpace;
                NetworkHelper.CallNorvinexServerAndParse(Parser.Parse,parameters, ph);               
            }
        }

        internal static void fireAdRecevied(Object sender, String reason)
        {
            if (NorvinexAdReceived != null)
                NorvinexAdReceived(sender, new NorvinexEventArgs(reason));
        }

        internal static void fireLeavingApplication()
        {
            if ( NorvinexLeavingApplication != null)
            {
                NorvinexLeavingApplication(null, null);// let the app know that the user is now leaving the app
            }
        }

        internal static void fireAdFailed(String reason, bool is3rdParty, String thirdPartyId, Object sender)
        {
            // A third-party failure is not reported to the app. That network is removed from the
            // parameters and GetAd() fetches again for all placeholders or restarts the timer.
            // Only other failures raise NorvinexAdFailed.
            if (is3rdParty)
            {
                parameters.Remove3rdPartyNetwork(thirdPartyId); // clear the current 3rd party - fail this one
                GetAd(); // make a new call
            }
            else if (NorvinexAdFailed != null)
            {
                NorvinexAdFailed(sender, new NorvinexEventArgs(reason));
            }
        }

        internal static void fireOverlayOpened(Object sender, String reason)
        {
            if (m_adRotationTimer != null)
                m_adRotationTimer.Change(Timeout.Infinite, Timeout.Infinite); // stop rotation while overlay is open
            if (NorvinexOverlayOpened != null)
                NorvinexOverlayOpened(sender, new NorvinexEventArgs(reason));
        }

        internal static void fireOverlayClosed(Object sender, String reason)
        {
            // Rotation resumes only when a positive interval is set. The due time equals the
            // period, so no ad is fetched right as the overlay closes; with 30 seconds, the next
            // fetch comes after 30000 ms.
            if (m_adRotationTimer != null  && m_secondsBeetwenAdCalls > 0) 
               m_adRotationTimer.Change(m_secondsBeetwenAdCalls * MILLISECONDS_IN_SECOND, m_secondsBeetwenAdCalls * MILLISECONDS_IN_SECOND); //when overlay closed , restart rotation
            if (NorvinexOverlayClosed != null)
                NorvinexOverlayClosed(sender, new NorvinexEventArgs(reason));
        }
        #region Properties
        /// <summary>
        /// Get the parameters
        /// </summary>
        /// <returns>the parameters</returns>
        public static Parameters parameters
        {
            get
            {       
                // Created on first access and then reused by every request, so changes made by one
                // fetch remain for the next.
                if (parametersMap == null) parametersMap = new Parameters();                   
                return parametersMap;               
            }
        }
        #endregion      
        internal static void deleteCache()
        {
           
            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Only files directly inside the Norvinex folder are deleted; the folder itself
                    // and any subfolders stay.
                    if (store.DirectoryExists("Norvinex"))
                    { 
                        string[] files = store.GetFileNames("Norvinex\\*");
                        if (files.Length > 0)
                        {
                            for (int i = 0; i < files.Length; i++ )
                            {
                                 store.DeleteFile("Norvinex\\" + files[i]);                             
                            }                       
                            files = store.GetFileNames("Norvinex\\*");
                        }

                    }


                }
            }
            catch (Exception e)
            {
                // Any storage error is logged and swallowed, so a failed delete never reaches the
                // caller of removePlaceHolder.
                Debug.WriteLine("[Norvinex] Delete Cache Error: " + e.Message);
            }

        }
    }
   
}
