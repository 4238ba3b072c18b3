// Starts the game in the engine stand-in for each test, with its own PlayerPrefs folder, and
// drives it with the host's commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly List<string> Lines = new List<string>();
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    static GameTest()
    {
        Host.Scenes.Register();
    }

    protected GameTest()
    {
        Engine.Output = Lines.Add;
        Engine.GameServer = null;
        Engine.Reset(DataPath, 1);
        MainLogic.TutorialMode = false;
        MainLogic.ChallengeData = null;
        MainLogic.ShowSaveMe = false;
        TutorialManager.Step = 0;
        ConstantManager.GOD_MODE = false;
        UserManager.NewGame = false;
    }

    // Starts the game (or starts it again on the same PlayerPrefs) and lets the first scene settle.
    protected void Start()
    {
        Engine.Reset(DataPath, 1);
        Host.Boot.Start();
        Engine.Step(60);
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
            Host.Program.Run(command);
    }

    protected IEnumerable<GuiDraw> Drawn(string kind, string text)
    {
        return Engine.Drawn.Where(draw => draw.Kind == kind && (draw.Text ?? string.Empty).Trim() == text && draw.Color.a > 0f);
    }

    public void Dispose()
    {
        Engine.Output = Console.WriteLine;
        if (Directory.Exists(DataPath))
            Directory.Delete(DataPath, true);
    }
}
