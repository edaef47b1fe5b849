/*
 * Connects the game to Google Play Games. signIn activates the platform and authenticates only
 * when a network is reachable; the other methods report a score or open a leaderboard by its id.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using UnityEngine;

public class PlayGamesManager : MonoBehaviour
{
    //Actions that can be used to manage login/logout responses
    private static Action<bool> loginResult;
    private static Action<bool> logoutResult;

    public void signIn()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.Activate();

            Social.localUser.Authenticate((bool success) =>
            {
            });
        }
    }

        public void AddScoreToLeaderboard(string leaderboardId, long score)
    {
        Social.ReportScore(score, leaderboardId, (bool success) =>
        {
        });
    }

    /// <summary>
    /// Returns false instead of throwing when opening the leaderboard raises a
    /// NullReferenceException, so the caller can handle the failure.
    /// </summary>
    public bool showLeatherboard(string leaderboardId)
    {
        try
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
            return true;
        }
        catch (NullReferenceException)
        {
            return false;
        }
    }


}
