using UnityEngine;
using Xunit;

public class SaveMeTests : GameTest
{
    private void CrashWithCoins(int coins)
    {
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

        SendRow(LevelElement.ElementType.Obstacle);
        Run("wait 60");
        Assert.False(PopupManager.IsShowing());
    }

    [Fact]
    public void WithoutEnoughCoinsThePopupOffersTheStoreAndTheRunComesBackToGameOverWithItsLevel()
    {
        CrashWithCoins(10);
        int level = LevelGenerator.Score;
        Run("press 750", "wait 60");
        Assert.NotEmpty(Drawn("label", "You don't have enough coins."));
        Assert.Equal(10, UserManager.GetCoins());

        Run("press GET COINS", "wait 60");
        Assert.Equal("CoinCarousel", Application.loadedLevelName);

        Run("key Escape", "wait 60");
        Assert.Equal("InfiniteLevel", Application.loadedLevelName);
        Assert.NotEmpty(Drawn("label", "Game over"));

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
}
