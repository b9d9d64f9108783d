/*
 * Finds every concrete window type in the game assembly and opens and closes each one through
 * WindowMgr's generic methods. Missing windows and logged errors are collected so every window is
 * tried, and one assertion then lists all the failures.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class WindowTests
{
    /// <summary>Every window opens through WindowMgr in the started game and closes again without an error.</summary>
    [Fact]
    public void EveryWindowOpensAndCloses() => Sandbox.Run(typeof(WindowTests), nameof(OpenAndCloseAll));

    static void OpenAndCloseAll()
    {
        Play.Start();
        // Errors must be empty after start so that any later error can be blamed on a window.
        Assert.Empty(Host.Errors);
        // Only direct subclasses of BaseWindowWrapper<> match, because just the immediate BaseType
        // is checked.
        var windows = typeof(WindowMgr).Assembly.GetTypes()
            .Where(t => !t.IsAbstract && t.BaseType is { IsGenericType: true } b && b.GetGenericTypeDefinition() == typeof(BaseWindowWrapper<>) && t != typeof(MainWindow));
        var open = typeof(WindowMgr).GetMethod(nameof(WindowMgr.OpenWindow));
        var close = typeof(WindowMgr).GetMethod(nameof(WindowMgr.CloseWindow));
        var failures = new System.Collections.Generic.List<string>();
        foreach (var type in windows)
        {
            open.MakeGenericMethod(type).Invoke(WindowMgr.Instance, null);
            Host.RunFrames(0.5f);
            if (Host.Find(type.Name) == null) failures.Add(type.Name + " is not shown");
            close.MakeGenericMethod(type).Invoke(WindowMgr.Instance, null);
            Host.RunFrames(0.2f);
            failures.AddRange(Host.Errors.Select(e => type.Name + ": " + e));
            // Clearing here ties each logged error to the window that was open when it happened.
            Host.Errors.Clear();
        }
        Assert.True(failures.Count == 0, string.Join("\n", failures));
    }
}
