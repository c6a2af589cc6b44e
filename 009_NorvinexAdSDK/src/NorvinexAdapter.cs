using System;
using System.Windows;

namespace Norvinex.AdSDK
{
    /// <summary>
    /// Base for ad-network adapters: it pairs each event with a third-party report tagged by the
    /// request correlator before notifying AdManager.
    /// </summary>
    abstract class NorvinexAdapter : INorvinex
    {
        protected string norvinex_correlator; // request correlator
        internal NorvinexAdPlaceHolder palceholder;//mis view
       internal String adSpace { get ;  set ; }

       public abstract FrameworkElement getControl();
       public abstract  void getAd();

        protected void fireAdReceived()
        {
            // The impression is reported before the app's received event is raised.
            NetworkHelper.send3rdPartyEvent(NetworkHelper.ThirdPartyEvent.IMPRESSION, norvinex_correlator, AdManager.parameters);
            AdManager.fireAdRecevied(palceholder, "");

        }
        protected void fireAdFailed(string thirdPartyId)
        {
            NetworkHelper.send3rdPartyEvent(NetworkHelper.ThirdPartyEvent.FAIL, norvinex_correlator, AdManager.parameters);
            // Passing true makes AdManager drop the third-party network and fetch again instead of
            // raising NorvinexAdFailed.
            AdManager.fireAdFailed("3rd Party failed", true, thirdPartyId, palceholder);

        }

        protected void fireClickedEvent()
        {
            NetworkHelper.send3rdPartyEvent(NetworkHelper.ThirdPartyEvent.CLICK, norvinex_correlator, AdManager.parameters);
        }

        protected void overlayClosed()
        {
            AdManager.fireOverlayClosed(palceholder, "");
        }

        protected void overlayOpened()
        {
            // The correlator check applies only here; the other report methods send it even when
            // it is null.
            if (null != norvinex_correlator) // For Native ads , error , loading ads ( pre percent 0 , etc...) CL is not being fired therefore norvinex_correlator is null
                NetworkHelper.send3rdPartyEvent(NetworkHelper.ThirdPartyEvent.CLICK, norvinex_correlator, AdManager.parameters);
            AdManager.fireOverlayOpened(palceholder, "");
        }
    }
}
