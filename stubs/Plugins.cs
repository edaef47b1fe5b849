// Stand-ins for the ad plugin (GoogleMobileAds.Api), the Play Games plugin (GooglePlayGames) and
// the Google Play services types that the game's files name. They are not the real services: an
// ad "plays" at once and pays, a local player signs in while online, and the leaderboard keeps
// each board's best score of that player for the life of the process.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs { }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;
        private bool loaded;

        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());

        internal static void Reset() => instance = null;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// Here loading finishes at once, raising OnAdLoaded, or OnAdFailedToLoad when the network
        /// is off, before returning; the real plugin loads over the network and raises these events
        /// later.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
                return;
            }
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        /// <summary>Plays the loaded ad to its end and uses it up.</summary>
        public void Show()
        {
            // Here opening, started, rewarded with amount 1 and closed are all raised within this
            // call and no video appears; the real ad plays full screen and its events follow the
            // viewing.
            if (!loaded) return;
            loaded = false;
            Engine.Say("ad: the rewarded video plays");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward { Type = "donuts", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : ISocialPlatform
    {
        private sealed class LocalUser : ILocalUser
        {
            public bool authenticated;

            public void Authenticate(Action<bool> callback)
            {
                if (!authenticated && Application.internetReachability != NetworkReachability.NotReachable)
                {
                    authenticated = true;
                    Engine.Say("play games: signed in");
                }
                callback(authenticated);
            }
        }

        private readonly LocalUser user = new LocalUser();
        private readonly Dictionary<string, long> best = new Dictionary<string, long>();

        /// <summary>Null until InitializeInstance.</summary>
        public static PlayGamesPlatform Instance { get; private set; }

        internal static void Reset() => Instance = null;

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (Instance == null) Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            InitializeInstance(null);
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => user;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                callback(false);
                return;
            }
            if (!best.TryGetValue(board, out long kept) || score > kept) best[board] = score;
            callback(true);
        }

        public void ShowLeaderboardUI(string board)
        {
            Engine.Say($"leaderboard {board}: " + (!user.authenticated ? "sign in to see it"
                : best.TryGetValue(board, out long kept) ? "your best " + kept : "no score yet"));
        }
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }

    public class PendingResult<R> { }

    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject { }
}
