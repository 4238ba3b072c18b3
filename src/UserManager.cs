/*
 * The player's coins and distance (kept in PlayerPrefs), the state of the current game, and the
 * calls that publish the player's progress to the game server.
 */
using UnityEngine;

public static class UserManager
{
    /// <summary>
    /// These fields are plain statics that screens share for the current run only. Nothing saves
    /// them.
    /// </summary>
    public static bool NewGame;
    public static bool CoinsToAdd;
    public static bool DistanceToAdd;
    public static int LastScore;
    public static int LastDistance;
    public static Taunt LastTaunt;

    public static int GetCoins()
    {
        return PlayerPrefs.GetInt("COINS", 0);
    }

    public static void AddCoins(int coins)
    {
        PlayerPrefs.SetInt("COINS", GetCoins() + coins);
        // The achievement gets the new total, read back after the write, not the amount that was
        // added.
        AchievementManager.GetInstance().Track("COINS_MAX", GetCoins(), AchievementManager.TargetType.IfLarger);
    }

    public static void Buy(int price)
    {
        // There is no balance check here. A price above the balance stores a negative count: 30
        // coins minus 50 stores -20.
        PlayerPrefs.SetInt("COINS", GetCoins() - price);
    }

    // saveMe: true from Poopy's save-me, the one caller; the popup is the same either way.
    public static bool CheckCanBuyWithPopup(int price, PopupManager.PopupCallback cbNo, PopupManager.PopupCallback cbGetCoins, bool saveMe)
    {
        // Having exactly enough counts: 50 coins pass a price of 50.
        if (GetCoins() >= price)
            return true;

        // On a shortfall the purchase overlay is told first and then a two-button popup opens.
        // Callbacks match buttons by position, so cbNo goes with NO and cbGetCoins with
        // TXT_GET_COINS.
        OverlayManager.GetInstance().GetOverlay("PurchaseOverlay").GetComponent<PurchaseOverlay>().NotEnough();
        PopupManager.Show("TXT_TITLE_NOT_ENOUGH", new object[] { "TXT_POPUP_NOT_ENOUGH" },
            new string[] { "NO", "TXT_GET_COINS" }, new PopupManager.PopupCallback[] { cbNo, cbGetCoins });
        return false;
    }

    public static int GetDistance()
    {
        return PlayerPrefs.GetInt("DISTANCE", 0);
    }

    public static void AddDistance(int distance)
    {
        PlayerPrefs.SetInt("DISTANCE", GetDistance() + distance);
    }

    public static void PublishChallenge(string id, MonoBehaviour parent, bool completed)
    {
        if (FB.IsLoggedIn)
        {
            // parent is not used here or in PublishCoins. The request runs on ConnectionManager's
            // persistent object, and its answer is dropped.
            ConnectionManager.GetInstance().GetFile(ConstantManager.FACEBOOK_CHALLENGES_PATH + "?fbid=" + WWW.EscapeURL(FB.UserId)
                + "&challengeid=" + WWW.EscapeURL(id) + "&completed=" + (completed ? 1 : 0), null);
        }
    }

    public static void PublishCoins(MonoBehaviour parent)
    {
        // This is sent without checking the connection or any login. The id comes from
        // TrackingManager's first start, and it is an empty string if that has not run yet.
        ConnectionManager.GetInstance().GetFile(ConstantManager.COINS_PUBLISH_PATH + "?id=" + PlayerPrefs.GetString("UNIQUE_ID")
            + "&coins=" + GetCoins(), null);
    }

    public static void Rate()
    {
        // The market: scheme opens the Android store page for the theme's BundleIdentifier.
        Application.OpenURL("market://details?id=" + SkinManager.GetVar("BundleIdentifier"));
    }

    public static void Share(string text)
    {
        Application.OpenURL(ConstantManager.SHARE_GENERATOR_PATH + "?text=" + WWW.EscapeURL(text));
    }

    public static void SwitchColorblind()
    {
        // Flips between 0 and 1, and an unset value counts as 0, so the first call stores 1.
        PlayerPrefs.SetInt("COLORBLIND", 1 - PlayerPrefs.GetInt("COLORBLIND", 0));
    }
}
