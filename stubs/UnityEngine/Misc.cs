// Stand-ins for small Unity engine classes (Unity is not on this machine): Debug (errors go to
// Host.Errors; printing only with GAME_LOG=1), Application, Screen (a 750x1334 portrait phone),
// RemoteSettings (nothing fires Updated) and the script attributes.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        internal static readonly bool Verbose = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
        public static void Log(object message) { if (Verbose) Console.Error.WriteLine(message); }
        public static void LogWarning(object message) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogError(object message) => Host.ReportError(message?.ToString() ?? "Null");
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
    }

    public static class Application
    {
        /// <summary>GAME_DATA_PATH, else idle-game-data in the temp folder.</summary>
        public static string persistentDataPath
            => Environment.GetEnvironmentVariable("GAME_DATA_PATH") is string p && p != "" ? p : Path.Combine(Path.GetTempPath(), "idle-game-data");
        public static void OpenURL(string url) => Host.Record("OpenURL " + url);
    }

    public static class Screen
    {
        public static int width => 750;
        public static int height => 1334;
    }

    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
#pragma warning disable CS0067 // nothing here fires it
        public static event UpdatedEventHandler Updated;
#pragma warning restore CS0067
        public static int GetInt(string key, int defaultValue) => defaultValue;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    /// <summary>AddComponent adds the required component first when the object lacks it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
