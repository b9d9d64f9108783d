// The player: boots the game on the engine stand-in and reads typed commands, one a line.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        // The address map is set only when the environment does not already provide one, so an
        // outside value takes priority.
        if (Environment.GetEnvironmentVariable("GAME_URL_MAP") == null)
        {
            // The remote config server is served from the file in stubs/RemoteConfig.
            string config = Path.Combine(AppContext.BaseDirectory, "RemoteConfig", "config.json");
            // The value maps the remote config address to the local config.json, written as a
            // from=to pair.
            Environment.SetEnvironmentVariable("GAME_URL_MAP", "https://config.example/IdleRacingCar/raw/master/ABTest=file://" + config);
        }
        Boot.Start();
        // Runs one second of frames before the first prompt, so start-up work done in frames has
        // happened by then.
        Host.RunFrames(1f);
        Console.WriteLine("Game started. Commands: wait SECONDS, click PATH, tap PATH, show [PATH], focus on|off, quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The line splits into at most two parts: the command and everything after it. A path
            // containing spaces therefore stays one argument, and leftover spaces are trimmed
            // below.
            string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // A blank line is skipped without an error.
            if (parts.Length == 0) continue;
            string arg = parts.Length > 1 ? parts[1].Trim() : null;
            switch (parts[0])
            {
                // InvariantCulture makes "1.5" parse the same everywhere. Negative numbers, text
                // and a missing argument all print the error.
                case "wait":
                    if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0f)
                        Host.RunFrames(seconds);
                    else
                        Console.WriteLine("error: wait needs a number of seconds");
                    break;
                case "click":
                case "tap":
                    // A missing argument gives false without calling Host. Otherwise the command's
                    // name chooses between Click and Tap.
                    bool done = arg != null && (parts[0] == "click" ? Host.Click(arg) : Host.Tap(arg));
                    // After a successful click or tap, one frame length is run so its effects
                    // happen before the next command.
                    if (done) Host.RunFrames(Host.FrameLength);
                    else Console.WriteLine("error: nothing to " + parts[0] + " at " + arg);
                    break;
                case "show":
                    var texts = Host.Texts(arg);
                    // An empty result prints the error, and the loop below then prints nothing.
                    if (texts.Count == 0) Console.WriteLine("error: nothing shown at " + arg);
                    foreach (string text in texts) Console.WriteLine(text);
                    break;
                case "focus":
                    // Only the exact lowercase words on and off are accepted.
                    if (arg == "on" || arg == "off") Host.Focus(arg == "on");
                    else Console.WriteLine("error: focus needs on or off");
                    break;
                case "quit":
                    Host.Quit();
                    // Returns at once, so the Quit call after the loop is not made a second time.
                    return;
                default:
                    Console.WriteLine("error: unknown command " + parts[0]);
                    break;
            }
        }
        // When input ends, ReadLine returns null and the host is shut down the same way as with
        // quit.
        Host.Quit();
    }
}
