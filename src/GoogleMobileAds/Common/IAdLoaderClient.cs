/*
 * Declares what an ad-loader client must offer: a LoadAd call taking an AdRequest, and two events
 * carrying CustomNativeEventArgs and AdFailedToLoadEventArgs.
 */
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    public interface IAdLoaderClient
    {
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        void LoadAd(AdRequest request);

    }
}
