/*
 * Declares an ad loader: LoadAd takes a request, and events report a failure or a loaded custom
 * native template ad.
 */
using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{

    public interface IAdLoaderClient
    {

        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
