/*
 * Crashes an endless run holding a set number of coins and answers the Game over popup, whose Save
 * Me button is pressed as 750. The tests check the coins taken, the store detour when short, the
 * end screen after NO, the first answer winning over a second one, and a die animation that runs
 * past its sprites.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SaveMeTests : GameTest
{
    private void CrashWithCoins(int coins)
    {
        // COINS is set before StartEndlessRun, whose Save call keeps it across the restart.
        PlayerPrefs.SetInt("COINS", coins);
        StartEndlessRun();
        SendRow(LevelElement.ElementType.Obstacle);
        Run("wait 180");
        Assert.NotEmpty(Drawn("label", "Game over"));
    }

    // The coins are exactly the price, which is enough.
    [Fact]
    public void SaveMeTakesItsCoinsAndTheRunGoesOn()
    {
        CrashWithCoins(ConstantManager.COINS_SAVEME);
        Run("press 750", "wait 60");

        Assert.Equal(0, UserManager.GetCoins());
        Assert.False(PopupManager.IsShowing());
        Assert.False(MainLogic.PoopyObject.GetComponent<Poopy>().IsDying());
        Assert.Equal(1, AchievementManager.GetInstance().Get("SAVE_ME"));

        // After the save, a second row of obstacles does not bring the popup back within 60
        // frames.
        SendRow(LevelElement.ElementType.Obstacle);
        Run("wait 60");
        Assert.False(PopupManager.IsShowing());
    }

    [Fact]
    public void WithoutEnoughCoinsThePopupOffersTheStoreAndTheRunComesBackToGameOverWithItsLevel()
    {
        CrashWithCoins(10);
        // The level is read before leaving for the store, so it can be compared with the end
        // screen after the detour.
        int level = LevelGenerator.Score;
        Run("press 750", "wait 60");
        Assert.NotEmpty(Drawn("label", "You don't have enough coins."));
        Assert.Equal(10, UserManager.GetCoins());

        Run("press GET COINS", "wait 60");
        Assert.Equal("CoinCarousel", Application.loadedLevelName);

        // Escape in the store returns to the run with the Game over popup still up.
        Run("key Escape", "wait 60");
        Assert.Equal("InfiniteLevel", Application.loadedLevelName);
        Assert.NotEmpty(Drawn("label", "Game over"));

        // The show command writes the drawn items to Lines; at level 3 the expected line is "
        // guitext "LEVEL 3 / 25" at 240,360".
        Run("press NO", "wait 60", "show");
        Assert.Contains("  guitext \"LEVEL " + level + " / 25\" at 240,360", Lines);
    }

    [Fact]
    public void NoEndsTheRunOnTheEndScreenWithTheLevelReached()
    {
        CrashWithCoins(0);
        Run("press NO", "wait 60", "show");

        Assert.Contains("scene EndGameScreen", Lines);
        Assert.Contains("  guitext \"LEVEL " + LevelGenerator.Score + " / 25\" at 240,360", Lines);
        Assert.NotEmpty(Drawn("button", "Try again"));
        Assert.NotEmpty(Drawn("button", "Rate"));
        Assert.NotEmpty(Drawn("button", "More games"));
        Assert.True(UserManager.LastTaunt.Text.Length > 0);
    }
    // The first answer to the popup stands: the other button or key while it closes changes nothing.
    [Theory]
    [InlineData("press NO", "press 750", false)]
    [InlineData("press NO", "key N", false)]
    [InlineData("press 750", "key Escape", true)]
    public void TheFirstAnswerStandsAgainstAnotherWhileThePopupCloses(string answer, string other, bool saved)
    {
        CrashWithCoins(ConstantManager.COINS_SAVEME);
        // The second input comes 5 frames after the first, while the popup is still closing. After
        // NO the coins stay and the end screen loads; after Save Me the coins go to 0 and the
        // level stays.
        Run(answer, "wait 5", other, "wait 60");

        Assert.Equal(saved ? 0 : ConstantManager.COINS_SAVEME, UserManager.GetCoins());
        Assert.Equal(saved ? "InfiniteLevel" : "EndGameScreen", Application.loadedLevelName);
    }

    // A skin's die animation at twice the speed stops at its last sprite.
    [Fact]
    public void AFastDieAnimationStopsAtItsLastSpriteThenOffersSaveMe()
    {
        PlayerPrefs.SetInt("PLAYED_TUTORIAL", 1);
        PlayerPrefs.Save();
        Start();
        // The skin variable is replaced after Start, because Start resets the static dictionary to
        // its initial values.
        FieldInfo vars = typeof(SkinManager).GetField("s_arrVars", BindingFlags.Static | BindingFlags.NonPublic);
        ((Dictionary<string, string>)vars.GetValue(null))["DIE_ANIMATION_SPEED"] = "2";
        Run("press Play", "wait 60");
        SendRow(LevelElement.ElementType.Obstacle);
        Run("wait 180");

        Assert.NotEmpty(Drawn("label", "Game over"));
        // No logged exception means the animation stopped at its last sprite instead of running
        // past it.
        Assert.DoesNotContain(Lines, line => line.StartsWith("exception"));
    }
}
