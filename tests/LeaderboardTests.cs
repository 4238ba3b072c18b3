// The leaderboard: a run publishes its score, the server ranks the scores, and the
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

/// <summary>
/// Each test reads the rows from RowElement objects in the scene, so a screen that failed to load
/// its data shows an empty list.
/// </summary>
public class LeaderboardTests : GameTest
{
    // The rows the screen shows, top down: each row's enabled texts.
    private static List<string> Rows()
    {
        // Sorting by descending y puts the top row first. Only enabled texts are joined, so a row
        // with its number and score hidden reads as its one text, such as the gap row's dots.
        return UnityEngine.Object.FindObjectsOfType<RowElement>().OrderByDescending(row => row.transform.position.y)
            .Select(row => string.Join(" ", new[] { row.NumberText, row.NameText, row.ScoreText }.Where(text => text.enabled).Select(text => text.text)))
            .ToList();
    }

    // Ends the endless run with a row of obstacles after the given frames, then presses NO.
    private void RunAndEndWithNo(int frames)
    {
        Run("wait " + frames);
        SendRow(LevelElement.ElementType.Obstacle);
        // The 180 frames let the row reach the ball and the Game over popup come up; NO declines
        // Save Me and ends the run.
        Run("wait 180", "press NO", "wait 60");
    }

    [Fact]
    public void ARunEndedWithNoSavesAndPublishesItsScoreAndTheLeaderboardShowsItAsYourRow()
    {
        Online();
        StartEndlessRun();
        RunAndEndWithNo(200);
        int score = PlayerPrefs.GetInt("MAX_SCORE");

        Assert.True(score > 0);
        Assert.Equal(1, AchievementManager.GetInstance().Get("GAMES_PLAYED"));
        Assert.Contains("scene EndGameScreen", Lines);
        // The test expects the new score on the row named You, for example "3. You 412", rather
        // than on a row with the player's name.
        Run("press OK", "wait 60", "press OK", "wait 60", "load LeaderboardScreen", "wait 5");
        Assert.Contains(Rows(), row => row.EndsWith(". You " + score));

        Run("load InfiniteLevel", "wait 5");
        // The second run crashes at once, so its score, kept in LastScore, is lower; MAX_SCORE
        // keeps the first one while GAMES_PLAYED counts both runs.
        RunAndEndWithNo(0);
        Assert.InRange(UserManager.LastScore, 1, score - 1);
        Assert.Equal(score, PlayerPrefs.GetInt("MAX_SCORE"));
        Assert.Equal(2, AchievementManager.GetInstance().Get("GAMES_PLAYED"));
    }

    [Fact]
    public void TodayWeekAndAllTimeReloadTheScreenWithTheirRows()
    {
        Online();
        Start();
        // The names and scores come from the server's own data files, loaded by Online with no
        // data given.
        Run("load LeaderboardScreen", "wait 5", "press Week", "wait 5");
        Assert.Equal("1. Filip 3900", Rows()[0]);
        Run("press All time", "wait 5");
        Assert.Equal("1. Greta 5200", Rows()[0]);
    }

    [Fact]
    public void OfflineTheScreenShowsNoRowsAndNothingFails()
    {
        // Online is not called, so Engine.GameServer stays null as the constructor left it.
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
        // A one-shot listener stands in for the server: it answers only the first request, with
        // tab-separated lines joined by "</br>".
        HttpListener listener = new HttpListener();
        int port = GameServer.Server.FreePort();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(async () =>
        {
            // The second line has three fields and is expected to be dropped; rank -1 is expected
            // as the dots row; a first field of 1 marks the player's own row, shown as You with
            // rank 7.
            byte[] body = Encoding.UTF8.GetBytes("0\t1\tAna\t1840</br>0\t2\tBogdan</br>0\t-1\t\t-1</br>1\t7\tme\t300</br>");
            HttpListenerContext context = await listener.GetContextAsync();
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        });
        Engine.GameServer = "http://127.0.0.1:" + port;

        Run("load LeaderboardScreen", "wait 5");
        // The listener closes only after the screen has had five frames to fetch and build its
        // rows.
        listener.Close();
        Assert.Equal(new[] { "1. Ana 1840", "...", "7. You 300" }, Rows());
    }
}
