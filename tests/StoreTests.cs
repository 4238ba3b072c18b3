using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
    private static string[] Offers()
    {
        // Cards are ordered by x, so the array reads left to right.
        return Object.FindObjectsOfType<CoinCarouselItem>().OrderBy(item => item.transform.position.x)
            .Select(item => item.Title.text).ToArray();
    }

    [Fact]
    public void TheVideoCardPlaysAnAdAndAddsItsReward()
    {
        Start();
        // One left swipe reaches the video card, whose button is labelled with its reward.
        Run("press 0", "wait 60", "swipe left", "press " + ConstantManager.VIDEO_AD_REWARD, "wait 5");

        Assert.Equal("CoinCarousel", Application.loadedLevelName);
        Assert.Contains("AdColony: video ad shown for zone " + PurchaseManager.ADCOLONY_ZONEID, Lines);
        Assert.Equal(ConstantManager.VIDEO_AD_REWARD, UserManager.GetCoins());
    }

    [Fact]
    public void ACoinPackAddsItsRewardOnlyWhenPaidAndPublishesTheCoins()
    {
        // Empty server data, so the coins checked at 615 can only come from this purchase.
        Online(new GameServer.GameData());
        Start();
        Run("press 0", "wait 60");
        // At most five swipes, stopping once the selected card's title matches, trailing space
        // included.
        for (int i = 0; i < 5 && Object.FindObjectsOfType<CoinCarouselItem>().Single(item => item.Selected).Title.text != "Handful of Coins "; i++)
            Run("swipe left");
        Run("press 5000", "wait 5");
        Assert.Contains("SmartIAP: purchase of scroller.coinpacka not paid", Lines);
        Assert.Equal(0, UserManager.GetCoins());

        SmartIAP.Instance().Paid = true;
        // The first press logs an unpaid purchase and adds nothing; once Paid is set, the same
        // press adds 5000 and the server stores that count under the player's UNIQUE_ID.
        Run("press 5000", "wait 5");
        Assert.Equal(5000, UserManager.GetCoins());
        Assert.Equal(5000, Server.Data.GetCoins(PlayerPrefs.GetString("UNIQUE_ID")));
    }

    [Fact]
    public void TheStoreShowsFacebookConnectUntilConnectedThenInviteOnlyOnline()
    {
        Start();
        Run("press 0", "wait 60");
        Assert.Equal(new[] { "Connect", "Free coins" }, Offers());

        Online(new GameServer.GameData());
        Start();
        // Overwriting FB_CONNECT with 1 after Start marks Facebook as connected without the login
        // flow.
        AchievementManager.GetInstance().Track("FB_CONNECT", 1, AchievementManager.TargetType.Overwrite);
        Run("press 0", "wait 60");
        Assert.Equal(new[] { "Free coins", "Invite", "Handful of Coins ", "Bag of Coins ", "Chest of Coins ", "Vault of Coins " }, Offers());
    }
}
