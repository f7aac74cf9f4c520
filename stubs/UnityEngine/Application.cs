// Stand-in for UnityEngine's Application, Screen, SystemInfo and Debug: a fixed Android phone; settings GAME_DATA_DIR; logs to standard output.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, Android = 11 }
    public enum SystemLanguage { English = 10 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        /// <summary>
        /// Setting it does not change the frame rate: Engine always steps a fixed 1/30 s per frame,
        /// unlike Unity, where this sets the player's target rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        // the setting GAME_DATA_DIR (read at each call), else a folder under the system temp dir; created if missing
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "wordsmart");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Only prints the URL; Unity opens it in the device's browser or matching app.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }

        public static void Quit() { Engine.QuitRequested = true; Engine.SendApplicationQuit(); }
    }

    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static float dpi { get { return 320f; } }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in Android Phone"; } }
        public static string operatingSystem { get { return "Android OS 7.0 / API-24"; } }
    }

    public static class Debug
    {
        static string Describe(object message) { return message is null ? "Null" : message.ToString(); }
        public static void Log(object message) { Console.WriteLine(Describe(message)); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Console.WriteLine("[warning] " + Describe(message)); }
        public static void LogError(object message) { Console.WriteLine("[error] " + Describe(message)); }
    }
}
