/*
 * Loads one rewarded video through the Google Mobile Ads plugin and grants a single in-game prize
 * when the reward event arrives. Start initializes the SDK, takes the shared ad instance, attaches
 * the seven event handlers and requests the first ad. showVideo plays the ad only once it has
 * loaded. Of the handlers, only the rewarded one changes game state, by finding an
 * EndPanelsManager in the scene; the others only log. OnDestroy detaches the same handlers that
 * Start attached.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Set on the first reward and never cleared in this class, so each AdsManager grants at most
    /// one prize even if the reward event fires again.
    /// </summary>
    private bool prizeAlreadyGiven;

    public void Start()
    {
        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(appId);
        // RewardBasedVideoAd.Instance is one shared object, so the handlers go onto that object,
        // and they are attached before LoadAd so that the loaded or failed event is not missed.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
        this.RequestRewardedVideo();
    }

    public void OnDestroy()
    {
        // The ad is shared across scene loads, so a destroyed manager must stop listening to it.
        this.rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
    }

    /// <summary>
    /// The result of the load arrives later through OnAdLoaded or OnAdFailedToLoad rather than as a
    /// return value; the request is built with no extra targeting.
    /// </summary>
    private void RequestRewardedVideo()
    {
        string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";
        AdRequest request = new AdRequest.Builder().Build();
        this.rewardBasedVideo.LoadAd(request, adUnitId);
    }

    /// <summary>
    /// Does nothing if the ad has not finished loading, so a call before OnAdLoaded is silently
    /// dropped.
    /// </summary>
    public void showVideo()
    {
        if (this.rewardBasedVideo.IsLoaded())
        {
            this.rewardBasedVideo.Show();
        }
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if (!prizeAlreadyGiven)
        {
            prizeAlreadyGiven = true;
            // The panel manager is looked up when the reward arrives rather than cached; if no
            // EndPanelsManager is active, FindObjectOfType returns null and the call throws.
            FindObjectOfType<EndPanelsManager>().showDonutPrizeForVideo();
        }
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }
}
