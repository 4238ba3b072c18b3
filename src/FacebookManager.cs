/*
 * Facebook login, invites and achievement publishing through the FB plug-in.
 */
using UnityEngine;

public class FacebookManager
{
    private static FacebookManager instance;

    public static FacebookManager GetInstance()
    {
        if (instance == null)
            instance = new FacebookManager();
        return instance;
    }

    public void CallFBLogin()
    {
        // Asks for the email and publish permissions. The achievement is tracked only when the
        // login succeeds and the SDK reports a logged-in user, and Overwrite sets it to 1 on each
        // such login.
        FB.Login("email,publish_actions", delegate(bool success)
        {
            if (success && FB.IsLoggedIn)
                AchievementManager.GetInstance().Track("FB_CONNECT", 1, AchievementManager.TargetType.Overwrite);
        });
    }

    public void InviteFriends()
    {
        FB.AppRequest("TXT_FB_INVITE_MESSAGE".L(), "TXT_FB_INVITE_TITLE".L(), null);
    }

    public void PublishAchievement(AchievementData achievement)
    {
        if (FB.IsLoggedIn)
        {
            // This is sent only for a logged-in user, and its null callback drops the answer. Each
            // value is URL-escaped, and completed goes as 1 or 0.
            ConnectionManager.GetInstance().GetFile(ConstantManager.FACEBOOK_ACHIEVEMENTS_PUBLISH_PATH + "?fbid=" + WWW.EscapeURL(FB.UserId)
                + "&sku=" + WWW.EscapeURL(achievement.Sku) + "&completed=" + (achievement.Completed ? 1 : 0), null);
        }
    }
}
