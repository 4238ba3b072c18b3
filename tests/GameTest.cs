// Starts the game in the engine stand-in for each test, with its own PlayerPrefs folder, and
// drives it with the host's commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly List<string> Lines = new List<string>();
    protected GameServer.Server Server;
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
    }

    // Starts the game, or starts it again on the same PlayerPrefs, as a new process would: the
    // game's static state back to its initial values. Then lets the first scene settle.
    protected void Start()
    {
        foreach (Type type in typeof(MainLogic).Assembly.GetTypes())
        {
            if (type.IsGenericTypeDefinition)
                continue;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
            if (type.TypeInitializer != null)
            {
                // Reflection runs a type initializer only once; a call from IL runs it again.
                DynamicMethod initializer = new DynamicMethod("Init", null, Type.EmptyTypes, type.Module, true);
                ILGenerator il = initializer.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                initializer.Invoke(null, null);
            }
        }

        Engine.Reset(DataPath, 1);
        Host.Boot.Start();
        Engine.Step(60);
    }

    // Starts the game server stand-in on a free port, with its data files or the given data, and
    // points the game at it.
    protected void Online(GameServer.GameData data = null)
    {
        Server = GameServer.Server.Start(GameServer.Server.FreePort(), data ?? GameServer.GameData.Load());
        Engine.GameServer = Server.Url;
    }

    // Starts the game with the tutorial played, presses Play and lets the endless run begin.
    protected void StartEndlessRun()
    {
        UnityEngine.PlayerPrefs.SetInt("PLAYED_TUTORIAL", 1);
        UnityEngine.PlayerPrefs.Save();
        Start();
        Run("press Play", "wait 60");
    }

    // Sends a row of that element in every lane; it reaches the ball in about 40 frames.
    protected static void SendRow(LevelElement.ElementType type)
    {
        TutorialManager.GetInstance().CurrentLevelGenerator.AddElements(new[] { type, type, type }, -100f);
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
        if (Server != null)
            Server.Dispose();
        if (Directory.Exists(DataPath))
            Directory.Delete(DataPath, true);
    }
}
