/*
 * Plays the tutorial and the endless run through taps and rows of elements sent at the ball. The
 * checks cover lane position, time scale, coins, the crash message and popup, and the distance
 * stored after a run.
 */
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    private static float PoopyX()
    {
        return MainLogic.PoopyObject.transform.position.x;
    }

    [Fact]
    public void TheTutorialRefusesAWrongLaneWhileItWaitsAndGoesOnAfterTheRightOne()
    {
        Start();
        Run("press Play", "wait 250");
        Assert.Contains("scene InfiniteLevel", Lines);
        // The first prompt is drawn at x 320, over the lane a tap at x 400 picks.
        Assert.Contains(Drawn("label", "TAP\r\nHERE"), draw => draw.Rect.x == 320);

        Run("tap 80 400", "wait 20");
        // A tap in the wrong lane leaves the ball at x 0 and time slowed to 0.05.
        Assert.Equal(0f, PoopyX());
        Assert.Equal(0.05f, Time.timeScale);

        Run("tap 400 400", "wait 20");
        // The right tap moves the ball to the third lane and time back to full speed.
        Assert.Equal(LevelGenerator.Lanes[2], PoopyX());
        Assert.Equal(1f, Time.timeScale);

        Run("wait 200", "tap 240 400", "wait 220", "tap 80 400", "wait 220");
        Assert.False(MainLogic.TutorialMode);
        Assert.Equal(1, PlayerPrefs.GetInt("PLAYED_TUTORIAL", 0));
        Assert.Equal(1, AchievementManager.GetInstance().Get("TUTORIAL"));
    }

    [Fact]
    public void ACoinInTheBallsLaneAddsCoinValue()
    {
        StartEndlessRun();
        // A row fills every lane, so the coin meets the ball in whichever lane it runs.
        SendRow(LevelElement.ElementType.Coin);
        Run("wait 60");

        Assert.Equal(ConstantManager.COIN_VALUE, UserManager.GetCoins());
        Assert.Contains("sound: coin", Lines);
    }

    [Fact]
    public void AnObstacleEndsTheRunInTheGameOverPopup()
    {
        StartEndlessRun();
        SendRow(LevelElement.ElementType.Obstacle);
        Run("wait 60");
        Assert.Equal("Ouch!", MainLogic.PoopyObject.GetComponent<Poopy>().Message.GetComponent<TextMesh>().text);

        // The crash message shows within 60 frames; the popup needs about 120 more.
        Run("wait 120");
        Assert.True(PopupManager.IsShowing());
        Assert.NotEmpty(Drawn("label", "Game over"));
        Assert.NotEmpty(Drawn("button", "NO"));
    }

    [Fact]
    public void APausedResumedRunEndedWithNoAddsItsScoreOnceToTheDistanceTheSettingsShow()
    {
        StartEndlessRun();
        Run("wait 100", "press TopBar", "wait 60", "press RESUME", "wait 60");
        SendRow(LevelElement.ElementType.Obstacle);
        Run("wait 180", "press NO", "wait 60");
        // The ±1 window allows rounding; for a LastScore of 300 the distance must be 299 to 301,
        // so a score added twice fails.
        Assert.InRange(UserManager.GetDistance(), UserManager.LastScore - 1, UserManager.LastScore + 1);

        Run("key Escape", "wait 120", "press Settings", "wait 150");
        Assert.NotEmpty(Drawn("button", UserManager.GetDistance() + "m"));
    }
}
