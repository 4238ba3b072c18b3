// Achievements: the definitions from the game server, earning them with Track, the carousel's
// tabs and the main menu's Achievements button.
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class AchievementTests : GameTest
{
    /// <summary>
    /// Builds one definition as JSON by plain concatenation, so sku, target and image must hold no
    /// quotes or backslashes. The reward is always 100: for example, Definition("a",
    /// "GAMES_PLAYED", 3, "pic") gives name A, description About a and googlePlayId GP_a.
    /// </summary>
    private static string Definition(string sku, string target, int value, string image = "")
    {
        return "{\"sku\":\"" + sku + "\",\"name\":\"" + sku.ToUpper() + "\",\"description\":\"About " + sku + "\",\"target\":\"" + target
            + "\",\"value\":" + value + ",\"reward\":100,\"googlePlayId\":\"GP_" + sku + "\",\"image\":\"" + image + "\"}";
    }

    /// <summary>
    /// Goes online, then sets the server's achievement list to a JSON array of the given
    /// definitions; with none given, the array is empty.
    /// </summary>
    private void OnlineWith(params string[] definitions)
    {
        Online();
        Server.Data.SetAchievements("[" + string.Join(",", definitions) + "]");
    }

    /// <summary>
    /// Gives the names in the order Engine.LiveObjects yields them. Each card's object is named
    /// after its achievement's name, so sku a1 appears as A1.
    /// </summary>
    private static string[] Cards()
    {
        return Engine.LiveObjects().Where(go => go.GetComponent<AchievementCarouselItem>() != null).Select(go => go.name).ToArray();
    }

    // The name, description, reward and button text (progress or completed) of the first card.
    private static string[] FirstCard()
    {
        // First throws if no card is live, so call this only while the carousel is showing.
        AchievementCarouselItem card = Engine.LiveObjects().Select(go => go.GetComponent<AchievementCarouselItem>()).First(item => item != null);
        return new[] { card.Title.text, card.Description.text, card.RewardCoinsText.text, card.Text.text };
    }

    [Fact]
    public void FinishingTheTutorialEarnsItsAchievementWhichTheCompletedTabThenLists()
    {
        // Plain Online keeps the server's own definitions; the asserts rely on them holding Fast
        // Learner, worth 50 coins and shown as 0 / 1 before it is earned.
        Online();
        Start();
        Run("press Achievements", "wait 60");
        Assert.Contains("scene AchievementCarousel", Lines);
        Assert.Equal(new[] { "Fast Learner", "Finish the tutorial.", "50", "0 / 1" }, FirstCard());
        Run("press Completed", "wait 30");
        Assert.Empty(Cards());
        Assert.NotEmpty(Drawn("label", "No achievements completed yet."));

        Start();
        Run("press Play", "wait 210", "tap 400 400", "wait 220", "tap 240 400", "wait 220", "tap 80 400", "wait 220");
        Assert.NotEmpty(Drawn("label", "Achievement!"));
        Assert.NotEmpty(Drawn("label", "Finish the tutorial."));
        // Expects the 50 reward plus COIN_VALUE for each logged coin sound, so coins picked up
        // during play don't break the check: two such sounds at a COIN_VALUE of 1 would expect 52.
        Assert.Equal(50 + ConstantManager.COIN_VALUE * Lines.Count(line => line == "sound: coin"), UserManager.GetCoins());

        Start();
        Run("press Achievements", "wait 60", "press Completed", "wait 30");
        Assert.Equal(new[] { "Fast Learner" }, Cards());
        Assert.Equal(new[] { "Fast Learner", "Finish the tutorial.", "50", "Completed" }, FirstCard());
        Assert.Empty(Drawn("label", "No achievements completed yet."));
    }

    [Fact]
    public void TheDefinitionsComeFromTheServerWithTheirImagesFromTheZip()
    {
        OnlineWith(Definition("a", "GAMES_PLAYED", 3, "pic"), Definition("b", "TUTORIAL", 1));
        Start();

        AchievementData[] achievements = AchievementManager.GetInstance().GetAchievements();
        Assert.Equal(new[] { "a", "b" }, achievements.Select(a => a.Sku));
        // The texture is named after the image field plus .png, so pic gives pic.png.
        Assert.Equal(new object[] { "A", "About a", "GAMES_PLAYED", 3, 100, "GP_a", false, "pic.png" },
            new object[] { achievements[0].Name, achievements[0].Description, achievements[0].Target, achievements[0].Value,
                achievements[0].Reward, achievements[0].GooglePlayId, achievements[0].Completed, achievements[0].Sprite.texture.name });
        Assert.Null(achievements[1].Sprite);
    }

    /// <summary>
    /// Each row tracks first and then second against a value of 5. Increment adds 2 and 3 to reach
    /// 5, and IfLarger keeps 5 over 3. Overwrite ends at 3 but stays completed, because 5 was
    /// reached first. IfSmaller keeps the starting 0, as neither 7 nor 3 is smaller.
    /// </summary>
    [Theory]
    [InlineData(AchievementManager.TargetType.Increment, 2, 3, 5, true)]
    [InlineData(AchievementManager.TargetType.IfLarger, 5, 3, 5, true)]
    [InlineData(AchievementManager.TargetType.Overwrite, 5, 3, 3, true)]
    [InlineData(AchievementManager.TargetType.IfSmaller, 7, 3, 0, false)]
    public void TrackCompletesADefinitionOnceItsValueIsReachedAndKeepsItAcrossARestart(
        AchievementManager.TargetType type, int first, int second, int kept, bool completed)
    {
        OnlineWith(Definition("t", "T", 5));
        Start();

        AchievementManager.GetInstance().Track("T", first, type);
        AchievementManager.GetInstance().Track("T", second, type);
        Assert.Equal(kept, AchievementManager.GetInstance().Get("T"));
        // The reward of 100 is paid on completion and a popup shows; with no completion there are
        // no coins and no popup.
        Assert.Equal(completed ? 100 : 0, UserManager.GetCoins());
        Assert.Equal(completed, PopupManager.IsShowing());

        Start();
        Assert.Equal(kept, AchievementManager.GetInstance().Get("T"));
        Assert.Equal(completed, AchievementManager.GetInstance().GetAchievements()[0].Completed);
        // Overwriting with 9 passes 5 in every row. Completed rows are not paid again, while the
        // IfSmaller row completes now, so every row ends at 100 coins.
        AchievementManager.GetInstance().Track("T", 9, AchievementManager.TargetType.Overwrite);
        Assert.Equal(100, UserManager.GetCoins());
    }

    [Fact]
    public void TheRewardDoesNotCountTowardsCoinsMax()
    {
        OnlineWith(Definition("rich", "COINS_MAX", 20), Definition("richer", "COINS_MAX", 50));
        Start();

        // 15 is below rich's 20, so nothing completes yet.
        UserManager.AddCoins(15);
        Assert.False(PopupManager.IsShowing());
        // Reaching 25 completes rich, whose 100 coins make 125. COINS_MAX stays 25, though, so
        // richer, at 50, stays incomplete even though the balance passed 50.
        UserManager.AddCoins(10);
        Assert.Equal(125, UserManager.GetCoins());
        Assert.Equal(25, AchievementManager.GetInstance().Get("COINS_MAX"));
        Assert.Equal(new[] { true, false }, AchievementManager.GetInstance().GetAchievements().Select(a => a.Completed));
    }

    [Fact]
    public void TheTabsShowTheCompletedOnesAndTheNextOfEachTarget()
    {
        OnlineWith(Definition("a1", "A", 1), Definition("a2", "A", 2), Definition("a3", "A", 3), Definition("b1", "B", 1), Definition("g1", "GC_X", 1));
        // As the cards show, AC_a1 marks a1 completed and AC_A sets target A's tracked value to 1.
        PlayerPrefs.SetInt("AC_a1", 1);
        PlayerPrefs.SetInt("AC_A", 1);
        PlayerPrefs.Save();
        Start();

        Run("press Achievements", "wait 60");
        // Lists completed a1, only the next A definition (a2, not a3) and b1; the GC_X definition
        // is not shown.
        Assert.Equal(new[] { "A1", "A2", "B1" }, Cards());
        Run("press Completed", "wait 30");
        Assert.Equal(new[] { "A1" }, Cards());
        Run("press Incomplete", "wait 30");
        Assert.Equal(new[] { "A2", "B1" }, Cards());
        // The first incomplete card, a2, shows A's value over its own value: 1 / 2.
        Assert.Equal("1 / 2", FirstCard()[3]);
    }

    // The load at start fails (nothing answers yet). The Achievements button's callback, run twice
    // before the load it starts ends (the menu comes back in while it loads), loads them once.
    [Fact]
    public void AFailedLoadIsRetriedByTheAchievementsButtonOnceThoughItIsPressedAgainMeanwhile()
    {
        // Nothing listens on a free loopback port, so the load started by Start fails.
        Engine.GameServer = "http://127.0.0.1:" + GameServer.Server.FreePort();
        Start();
        Online();
        AchievementManager.AchievementScreenCallback();
        AchievementManager.AchievementScreenCallback();
        Run("wait 60");

        Assert.Equal("Fast Learner", FirstCard()[0]);
        string[] skus = AchievementManager.GetInstance().GetAchievements().Select(a => a.Sku).ToArray();
        // Comparing with Distinct proves the two callbacks did not add the definitions twice.
        Assert.Equal(skus.Distinct(), skus);
    }

    [Fact]
    public void OfflineTheAchievementsButtonShowsTheNoConnectionPopup()
    {
        Start();
        Run("press Achievements", "wait 60");

        Assert.NotEmpty(Drawn("label", "No connection"));
        Assert.DoesNotContain("scene AchievementCarousel", Lines);
    }
}
