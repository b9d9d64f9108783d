using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a test body in a fresh load of the game and its stand-ins, so that every singleton, message
/// table and pool starts empty, with its own prefs folder: as a new start of the app.
/// </summary>
public static class Sandbox
{
    class Context : AssemblyLoadContext
    {
        public Context() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            bool own = name.Name is "Game" or "Stubs" or "Player" or "Game.Tests" or "Newtonsoft.Json";
            return own && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }

    public static string NewDataPath()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>Runs the static method `name` of `type` in a fresh load; dataPath keeps prefs between runs.</summary>
    public static void Run(Type type, string name, string dataPath = null)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath ?? NewDataPath());
        Environment.SetEnvironmentVariable("GAME_URL_MAP", Play.UrlMap);
        var context = new Context();
        try
        {
            var assembly = context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Game.Tests.dll"));
            var method = assembly.GetType(type.FullName).GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            method.Invoke(null, null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
    }
}

/// <summary>Boots the game as the player does and plays it.</summary>
public static class Play
{
    public static readonly string UrlMap = "https://config.example/IdleRacingCar/raw/master/ABTest=file://"
        + Path.Combine(AppContext.BaseDirectory, "RemoteConfig", "config.json");

    public static void Start(float seconds = 2f)
    {
        Boot.Start();
        Host.RunFrames(seconds);
    }

    public static void Click(string path)
    {
        Assert.True(Host.Click(path), "nothing to click at " + path);
        Host.RunFrames(Host.FrameLength);
    }

    public static string Show(string path = null) => string.Join("\n", Host.Texts(path));
}
