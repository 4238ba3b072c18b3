/*
 * Walks the screens through host commands: back from the store and the main menu, the pause popup
 * in a run, the sound setting across a restart, the hidden god mode, replaying the tutorial, the
 * Facebook button and one text screen. Each test starts on fresh PlayerPrefs and checks the loaded
 * scene, the drawn labels or the logged lines after some frames.
 */
using UnityEngine;
using Xunit;

public class NavigationTests : GameTest
{
    [Fact]
    public void BackReturnsToTheScreenItCameFromAndFromTheMainMenuQuits()
    {
        Start();
        Run("press 0", "wait 90", "press Settings", "wait 90");
        Assert.NotEmpty(Drawn("label", "Settings"));

        // TopBar on Settings opens the coin store. Escape there lands on MainScreen, and Escape on
        // MainScreen shows QuitScreen and sets the engine's quit flag.
        Run("press TopBar", "wait 60");
        Assert.Equal("CoinCarousel", Application.loadedLevelName);
        Run("key Escape", "wait 60");
        Assert.Equal("MainScreen", Application.loadedLevelName);
        Run("key Escape", "wait 60");
        Assert.Contains("scene QuitScreen", Lines);
        Assert.True(StandIn.Engine.QuitRequested);
    }

    [Fact]
    public void ThePausePopupComesInARunAndMainMenuLeavesIt()
    {
        StartEndlessRun();
        // Escape during a run shows the pause popup instead of leaving the level.
        Run("key Escape", "wait 60");
        Assert.NotEmpty(Drawn("label", "Paused"));

        Run("press RESUME", "wait 60");
        Assert.False(PopupManager.IsShowing());
        Assert.Equal("InfiniteLevel", Application.loadedLevelName);

        // TopBar in a run opens the same popup, whose MAIN MENU button leaves the level.
        Run("press TopBar", "wait 60", "press MAIN MENU", "wait 60");
        Assert.Equal("MainScreen", Application.loadedLevelName);
    }

    [Fact]
    public void TheMuteSettingSurvivesARestartAndSilencesSounds()
    {
        Start();
        Run("press Settings", "wait 90", "press Sound on", "wait 90");
        Assert.NotEmpty(Drawn("button", "Sound off"));

        // The second Start clears the game's static state but keeps PlayerPrefs, so the mute seen
        // here comes from the saved setting. Lines is cleared so only the sound call below is
        // checked.
        Start();
        Lines.Clear();
        SoundManager.GetInstance().PlaySound("coin");
        Assert.True(SoundManager.GetInstance().IsMuted());
        Assert.DoesNotContain("sound: coin", Lines);
    }

    [Fact]
    public void SevenTapsOnTheDistanceTurnOnGodModeAndTheBallGoesThroughObstacles()
    {
        PlayerPrefs.SetInt("PLAYED_TUTORIAL", 1);
        PlayerPrefs.Save();
        Start();
        Run("press Settings", "wait 150");
        // Six taps on the distance button, which reads 0m on a fresh game, must not yet turn god
        // mode on; the seventh at 264 does.
        for (int i = 0; i < 6; i++)
            Run("press 0m");
        Run("wait 2");
        Assert.False(ConstantManager.GOD_MODE);

        Run("press 0m", "wait 2");
        Assert.NotEmpty(Drawn("label", "GOD MODE"));

        // With god mode on, a full row of obstacles leaves no game-over popup and the ball not
        // dying after 200 frames.
        Run("key Escape", "wait 120", "press Play", "wait 60");
        SendRow(LevelElement.ElementType.Obstacle);
        Run("wait 200");
        Assert.False(PopupManager.IsShowing());
        Assert.False(MainLogic.PoopyObject.GetComponent<Poopy>().IsDying());
    }

    [Fact]
    public void TheSettingsTutorialButtonStartsTheTutorialAgainAfterOneWasPlayed()
    {
        Start();
        // Taps at x 400, 240 and 80 answer the three tutorial prompts in order, which ends the
        // tutorial.
        Run("press Play", "wait 210", "tap 400 400", "wait 220", "tap 240 400", "wait 220", "tap 80 400", "wait 220");
        Assert.False(MainLogic.TutorialMode);

        SendRow(LevelElement.ElementType.Obstacle);
        Run("wait 200", "press NO", "wait 120", "press TopBar", "wait 120", "press Settings", "wait 120", "press Tutorial", "wait 250");
        Assert.True(MainLogic.TutorialMode);
        // The hint label's text holds a CRLF line break between its two words.
        Assert.NotEmpty(Drawn("label", "TAP\r\nHERE"));
    }

    [Fact]
    public void TheFacebookButtonLogsInOnlineAndSaysNoConnectionOffline()
    {
        Start();
        Run("press Facebook", "wait 60");
        Assert.NotEmpty(Drawn("label", "No connection"));

        Online();
        // Online comes before Start, so the restarted game boots with the server set.
        Start();
        Run("press Facebook", "wait 5");
        Assert.True(FB.IsLoggedIn);
        Assert.Equal(1, AchievementManager.GetInstance().Get("FB_CONNECT"));
    }

    [Fact]
    public void TheAllTextsScreenShowsItsTitleWithABackButton()
    {
        Start();
        Run("load AllTextsScreen", "wait 30");
        Assert.NotEmpty(Drawn("label", "All texts"));
        // The back button has no text, so it is found by its BackIcon image.
        Assert.Contains(StandIn.Engine.Drawn, draw => draw.Kind == "button" && draw.Image == "BackIcon");
    }
}
