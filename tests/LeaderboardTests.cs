// The leaderboard: a won run publishes its score, the server ranks the scores, and the
// leaderboard screen fetches and shows the rows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using StandIn;
using UnityEngine;
using Xunit;

public class LeaderboardTests : GameTest
{
    // The rows the screen shows, top down: each row's enabled texts.
    private static List<string> Rows()
    {
        return UnityEngine.Object.FindObjectsOfType<RowElement>().OrderByDescending(row => row.transform.position.y)
            .Select(row => string.Join(" ", new[] { row.NumberText, row.NameText, row.ScoreText }.Where(text => text.enabled).Select(text => text.text)))
            .ToList();
    }

    [Fact]
    public void AWonRunSavesAndPublishesTheScoreAndTheLeaderboardShowsItAsYourRow()
    {
        Online();
        PlayerPrefs.SetInt("PLAYED_TUTORIAL", 1);
        PlayerPrefs.Save();
        Start();
        Run("press Play", "wait 60");
        UserManager.LastScore = 1500;
        GameObject.Find("MainLogic").GetComponent<MainLogic>().WinGame();
        Run("wait 60");

        Assert.Equal(1500, PlayerPrefs.GetInt("MAX_SCORE"));
        Assert.Equal(1500, AchievementManager.GetInstance().Get("SCORE_HIGH"));
        Assert.Contains("scene EndGameScreen", Lines);

        Run("load LeaderboardScreen", "wait 5");
        Assert.Equal(new[] { "1. Ana 1840", "2. You 1500", "3. Bogdan 1320", "4. Carla 960" }, Rows());
    }

    [Fact]
    public void TodayWeekAndAllTimeReloadTheScreenWithTheirRows()
    {
        Online();
        Start();
        Run("load LeaderboardScreen", "wait 5", "press Week", "wait 5");
        Assert.Equal("1. Filip 3900", Rows()[0]);
        Run("press All time", "wait 5");
        Assert.Equal("1. Greta 5200", Rows()[0]);
    }

    [Fact]
    public void OfflineTheScreenShowsNoRowsAndNothingFails()
    {
        Start();
        Run("load LeaderboardScreen", "wait 5");

        Assert.Empty(Rows());
        Assert.NotEmpty(Drawn("button", "Today"));
        Assert.DoesNotContain(Lines, line => line.StartsWith("exception"));
    }

    [Fact]
    public void TheScreenSkipsAMalformedLineAndShowsTheGapRowAsDots()
    {
        Start();
        HttpListener listener = new HttpListener();
        int port = GameServer.Server.FreePort();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(async () =>
        {
            byte[] body = Encoding.UTF8.GetBytes("0\t1\tAna\t1840</br>0\t2\tBogdan</br>0\t-1\t\t-1</br>1\t7\tme\t300</br>");
            HttpListenerContext context = await listener.GetContextAsync();
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        });
        Engine.GameServer = "http://127.0.0.1:" + port;

        Run("load LeaderboardScreen", "wait 5");
        listener.Close();
        Assert.Equal(new[] { "1. Ana 1840", "...", "7. You 300" }, Rows());
    }

    // Players a to f and me scored today, old three days ago; each has one score and one win count.
    [Fact]
    public void TheServerRanksThePeriodAndModeWithTheOwnRowAfterTheTopFive()
    {
        DateTime now = new DateTime(2026, 1, 10, 12, 0, 0, DateTimeKind.Utc);
        GameServer.GameData data = new GameServer.GameData();
        foreach (string line in new[] { "a 900 1 0", "b 800 9 0", "c 700 2 0", "d 600 3 0", "e 500 4 0", "me 450 6 0", "f 400 5 0", "old 5000 50 3" })
        {
            string[] c = line.Split(' ');
            data.PublishScore(c[0], c[0], int.Parse(c[1]), int.Parse(c[2]), now - TimeSpan.FromDays(int.Parse(c[3]) + 0.5));
        }
        Func<string, string, string> get = (multiplayer, time) =>
            data.Answer("/config/dodger/getscore20.php?id=me&multiplayer=" + multiplayer + "&time=" + time, now).Text.Replace("\t", " ");

        // Sixth today: right after the top five, no gap row.
        Assert.Equal("0 1 a 900</br>0 2 b 800</br>0 3 c 700</br>0 4 d 600</br>0 5 e 500</br>1 6 me 450", get("False", "Day"));
        // Seventh this week, behind old: a gap row before the own row.
        Assert.Equal("0 1 old 5000</br>0 2 a 900</br>0 3 b 800</br>0 4 c 700</br>0 5 d 600</br>0 -1  -1</br>1 7 me 450", get("False", "Week"));
        // By wins, second today: the own row only in its place.
        Assert.Equal("0 1 b 9</br>1 2 me 6</br>0 3 f 5</br>0 4 e 4</br>0 5 d 3", get("True", "Day"));
    }
}
