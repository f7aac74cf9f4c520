// Stand-in for UnityEngine's Application, Screen, SystemInfo and Debug: a fixed Android phone; settings GAME_DATA_DIR; logs to standard output.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Spanish = 34, Unknown = 42 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static string version { get { return "1.0"; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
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

        // FOR THE HOST AND TESTS: the last URL the game opened
        public static string lastOpenedURL;
        public static void OpenURL(string url)
        {
            Console.WriteLine("[OpenURL] " + url);
            lastOpenedURL = url;
        }

        public static void Quit() { Engine.QuitRequested = true; }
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
        public static string deviceUniqueIdentifier { get { return "5f3c1e2d9a7b4c6e8d0f1a2b3c4d5e6f"; } }
        public static string operatingSystem { get { return "Android OS 7.0 / API-24"; } }
    }

    public static class Debug
    {
        static string S(object message) { return message is null ? "Null" : message.ToString(); }
        public static void Log(object message) { Console.WriteLine(S(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Console.WriteLine("[warning] " + S(message)); }
        public static void LogError(object message) { Console.WriteLine("[error] " + S(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception e) { Console.WriteLine("[exception] " + e); }
    }
}
