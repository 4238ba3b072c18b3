// Push notifications on the main menu (the popups and what their buttons do) and the reminder
// alarm set at level loads.
using System.Linq;
using StandIn;
using Xunit;

public class NotificationTests : GameTest
{
    private const string COINS = "push {\"type\":\"Coins\",\"title\":\"Gift\",\"message\":\"Enjoy\",\"value\":\"100\"}";

    [Fact]
    public void ACoinsNotificationAddsItsValueAfterAccept()
    {
        Start();
        Run(COINS, "wait 60");
        Assert.NotEmpty(Drawn("label", "Gift"));

        Run("press ACCEPT", "wait 60");
        Assert.Equal(100, UserManager.GetCoins());
        Assert.False(PopupManager.IsShowing());
    }

    // After a Coins notification, an Info one gives no coins of its own.
    [Fact]
    public void AnInfoNotificationGoesToItsDestinationAndGivesNoCoins()
    {
        Start();
        Run(COINS, "wait 60", "press ACCEPT", "wait 60",
            "push {\"type\":\"Info\",\"title\":\"News\",\"message\":\"Try the settings\",\"destination\":\"SettingsScreen\",\"imgright\":\"x\"}",
            "wait 60");
        Assert.NotEmpty(Drawn("label", "Try the settings"));

        Run("press GO THERE", "wait 60");
        Assert.Contains("scene SettingsScreen", Lines);
        Assert.Equal(100, UserManager.GetCoins());
    }

    // A destination no scene builds leaves the game on the main menu, still usable.
    [Fact]
    public void AnInfoNotificationToAMissingSceneStaysOnTheMainMenu()
    {
        Start();
        Run("push {\"type\":\"Info\",\"title\":\"New\",\"message\":\"Theme\",\"destination\":\"ThemeCarousel\",\"imgright\":\"THEM\"}",
            "wait 60", "press GO THERE", "wait 60");
        Assert.Contains(Lines, line => line.StartsWith("error: Level 'ThemeCarousel'"));
        Assert.Equal("MainScreen", UnityEngine.Application.loadedLevelName);

        Run("press Play", "wait 60");
        Assert.Contains("scene InfiniteLevel", Lines);
    }

    // Pushed after an accepted Coins notification, so a wrongly kept type would show its popup again.
    [Theory]
    [InlineData("push {\"title\":\"Gift\",\"message\":\"Enjoy\",\"value\":\"100\"}")]
    [InlineData("push {\"type\":\"None\",\"title\":\"Gift\",\"message\":\"Enjoy\",\"value\":\"100\"}")]
    public void ANotificationWithoutATypeOrOfTypeNoneShowsNothing(string push)
    {
        Start();
        Run(COINS, "wait 60", "press ACCEPT", "wait 60");
        Assert.Equal(100, UserManager.GetCoins());

        Run(push, "wait 60");
        Assert.False(PopupManager.IsShowing());
        Assert.DoesNotContain(Engine.Drawn, draw => draw.Image == "PopupBackground");
    }

    [Fact]
    public void TheReminderIsCancelledThenSetAtEachLevelLoadOnlyWhenOnline()
    {
        Start();
        Assert.DoesNotContain(Lines, line => line.StartsWith("alarm:"));

        Online();
        Start();
        Run("press Play", "wait 60");
        string[] alarms = Lines.Where(line => line.StartsWith("alarm:") || line.StartsWith("scene ")).ToArray();
        string set = "alarm: set in 86400 s: \"Come back!\" \"The drum is still turning. One more run?\"";
        Assert.Equal(new[] { "scene MainScreen", "alarm: cancelled", "scene MainScreen", set, "scene InfiniteLevel", set }, alarms);
    }
}
