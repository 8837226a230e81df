using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scene on a temporary data folder and drives it as the host does; what the
/// game and the stand-ins print is kept in Log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Dir = Directory.CreateTempSubdirectory("ninja").FullName;
    protected readonly StringWriter Log = new StringWriter();
    readonly TextWriter console = Console.Out;
    protected Host Host;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("NINJA_DATA_PATH", Path.Combine(Dir, "data"));
        Environment.SetEnvironmentVariable("BANNER_URL", new Uri(Path.Combine(Dir, "banner.txt")).AbsoluteUri);
        Console.SetOut(Log);
    }

    protected SC_GameManager M { get { return Host.Scene.Manager; } }
    protected Player P1 { get { return Host.Scene.Player1; } }
    protected Player P2 { get { return Host.Scene.Player2; } }

    /// <summary>A fresh start of the program, booted until the game takes ready presses.</summary>
    protected void Start(bool boot = true)
    {
        Host = new Host(NinjaScene.Build());
        if (boot)
            Host.Boot();
    }

    /// <summary>Starts, and plays up to "Started".</summary>
    protected void Fight()
    {
        Start();
        Do("ready 1", "ready 2", "wait 4");
    }

    protected void Do(params string[] commands)
    {
        foreach (string c in commands)
            Assert.True(Host.Do(c), c);
    }

    protected int Logged(string text)
    {
        return Log.ToString().Split('\n').Count(l => l.Contains(text));
    }

    protected static int Tagged(string tag)
    {
        return GameObject.FindGameObjectsWithTag(tag).Length;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        EngineLoop.Reset();
        Directory.Delete(Dir, true);
    }
}
