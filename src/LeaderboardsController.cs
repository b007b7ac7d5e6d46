/*
 * Submits scores to, and opens, the Google Play Games leaderboard named by androidLeaderboardId,
 * acting only for an authenticated local user.
 */
using System;
using CalviLin;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Manages the leaderboards communication
/// </summary>
public class LeaderboardsController : MonoBehaviour
{
    public string androidLeaderboardId;
    public string iosLeaderboardId;

    public void SubmitScore(int score, string metadata, Action<bool> callback)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        PlayGamesPlatform.Instance.ReportScore(score, androidLeaderboardId, metadata, callback);
    }

    public void ShowLeaderboard()
    {
        // Unauthenticated users are logged in first. LoginHandler reopens the leaderboard on
        // success, and nothing is shown on failure.
        if (!Social.localUser.authenticated)
        {
            Game.Social.LogIn(LoginHandler);
        }
        else
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(androidLeaderboardId);
        }
    }

    private void LoginHandler(bool success)
    {
        if (success)
        {
            ShowLeaderboard();
        }
    }
}
