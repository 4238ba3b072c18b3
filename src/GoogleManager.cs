/*
 * Google sign-in and the leaderboard, through Social.
 */
using UnityEngine;

public class GoogleManager
{
    private static GoogleManager instance;

    public static GoogleManager GetInstance()
    {
        if (instance == null)
            instance = new GoogleManager();
        return instance;
    }

    public void Login()
    {
        // No callback is passed, so the outcome shows only later, through
        // Social.localUser.authenticated.
        Social.localUser.Authenticate(null);
    }

    public void Leaderboard()
    {
        // Without a signed-in user, the game's own LeaderboardScreen is opened instead of the
        // platform's UI.
        if (Social.localUser.authenticated)
            Social.ShowLeaderboardUI();
        else
            ScreenManager.GetInstance().Go("LeaderboardScreen");
    }
}
