/*
 * Checks that a fresh start shows the main menu with Play, Achievements and a coin count of 0.
 */
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheMainMenuDrawsPlayAchievementsAndTheCoinCount()
    {
        Start();

        Assert.Contains("scene MainScreen", Lines);
        Assert.NotEmpty(Drawn("button", "Play"));
        Assert.NotEmpty(Drawn("button", "Achievements"));
        Assert.Contains(Drawn("label", "0"), draw => draw.Style == "AddCoins");
    }
}
