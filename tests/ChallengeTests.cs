// Challenges: the carousel's cards and their lock states, playing and winning one, buying one
// (kept in PlayerPrefs) and the states published to and read back from the Facebook challenge service.
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class ChallengeTests : GameTest
{
    private static Challenge Get(string id)
    {
        return ChallengeManager.GetInstance().GetChallenges()[id] as Challenge;
    }

    // The cards, left to right.
    private static ChallengeCarouselItem[] Cards()
    {
        return Engine.LiveObjects().Select(go => go.GetComponent<ChallengeCarouselItem>()).Where(item => item != null)
            .OrderBy(item => item.transform.position.x).ToArray();
    }

    // A card's title, its button text (or lock text on a locked card), and whether it is selected.
    private static string Describe(ChallengeCarouselItem card)
    {
        string state = card.Text.gameObject.activeSelf ? card.Text.text : card.UnlockText.text;
        return card.Title.text + "|" + state + (card.Selected ? "|selected" : string.Empty);
    }

    [Fact]
    public void TheCarouselListsTheChallengesInIndexOrderAndPlaysOnlyAnUnlockedOne()
    {
        PlayerPrefs.SetString("CH_dodger", "COMPLETED");
        PlayerPrefs.Save();
        Start();

        // With only dodger stored, warm-up also reads REPLAY and coin hunter, the first one not
        // done, is selected.
        Run("load ChallengeCarousel", "wait 30");
        Assert.Equal(new[] { "Warm-up|REPLAY", "Dodger|REPLAY", "Coin hunter|PLAY|selected", "Marathon|COMPLETE\nLEVEL 2 FIRST" },
            Cards().Select(Describe));

        Run("swipe left", "wait 30");
        // The locked card's button is tapped at the screen point of its world position, and no
        // level loads.
        Vector2 locked = Engine.WorldToGui(Cards()[3].Button.transform.position);
        Run("tap " + locked.x + " " + locked.y, "wait 30");
        Assert.DoesNotContain("scene InfiniteLevel", Lines);

        Run("swipe right", "wait 30", "press PLAY", "wait 10");
        Assert.Contains("scene InfiniteLevel", Lines);
        Assert.Equal("coinhunter", MainLogic.ChallengeData.Id);
    }

    [Fact]
    public void AChallengeRunPastItsEndPointIsWonOnceAndAPlayFromTheMenuIsEndless()
    {
        PlayerPrefs.SetInt("PLAYED_TUTORIAL", 1);
        PlayerPrefs.Save();
        Start();
        DebugManager.Set("GodMode", true);
        Run("load ChallengeCarousel", "wait 30", "press PLAY", "wait 10");
        // With nothing stored, PLAY starts dodger, and warm-up later reads as completed with no
        // CH_ entry.
        Assert.Equal("dodger", MainLogic.ChallengeData.Id);
        Assert.False(Get("coinhunter").Unlocked);

        // The win stores COMPLETED under CH_dodger, unlocks coin hunter and pays dodger's reward
        // once.
        Run("wait 1000");
        Assert.Equal("EndGameScreen", Application.loadedLevelName);
        Assert.Equal("COMPLETED", PlayerPrefs.GetString("CH_dodger"));
        Assert.True(Get("coinhunter").Unlocked);
        Assert.Equal(Get("dodger").Reward, UserManager.GetCoins());

        // A run from the main menu is still going after the longer wait and pays nothing more.
        Run("load MainScreen", "wait 60", "press Play", "wait 3000");
        Assert.Equal("InfiniteLevel", Application.loadedLevelName);
        Assert.Equal(Get("dodger").Reward, UserManager.GetCoins());

        Start();
        Assert.Equal(new[] { true, true, false, false }, new[] { "warmup", "dodger", "coinhunter", "marathon" }.Select(id => Get(id).Completed));
        Assert.Equal(new[] { true, true, true, false }, new[] { "warmup", "dodger", "coinhunter", "marathon" }.Select(id => Get(id).Unlocked));
    }

    [Fact]
    public void TheStatesPublishedWhileLoggedInToFacebookAreReadBackFromTheServer()
    {
        Online();
        Start();
        // This purchase happens before the Facebook login, and the server's list stays empty.
        Get("marathon").Buy(ChallengeManager.GetInstance());
        Run("wait 5");
        Assert.Equal("[]", Server.Data.GetChallenges(""));
        Run("press Facebook", "wait 5");
        Get("dodger").Complete(ChallengeManager.GetInstance());
        Get("coinhunter").Buy(ChallengeManager.GetInstance());
        Run("wait 5");

        // Clearing PlayerPrefs drops every local state, so whatever appears afterwards was read
        // from the server.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Start();
        Run("press Facebook", "wait 5");
        // Logging in alone does not bring dodger back; the states return through
        // RetrieveChallenges, which also calls its callback.
        Assert.False(Get("dodger").Completed);
        bool called = false;
        ChallengeManager.GetInstance().RetrieveChallenges(delegate { called = true; });
        Run("wait 5");

        Assert.True(called);
        Assert.True(Get("dodger").Completed);
        Assert.True(Get("coinhunter").Unlocked);
        Assert.False(Get("coinhunter").Completed);
        // Marathon, bought before the login, is not read back.
        Assert.False(Get("marathon").Unlocked);
    }
}
