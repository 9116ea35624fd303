// Stand-in for the Unity engine's Application: platform facts, level loading, quit and the log callback.
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage { Chinese = 6, Dutch = 9, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, Unknown = 42 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static string loadedLevelNameValue = "";
        static LogCallback registeredCallback;

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(EngineHost.persistentDataPath);
                return EngineHost.persistentDataPath;
            }
        }

        public static string loadedLevelName { get { return loadedLevelNameValue; } }

        public static AsyncOperation LoadLevelAsync(string levelName) { return EngineHost.RequestLevel(levelName); }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.quitRequested = true;
        }

        public static void RegisterLogCallback(LogCallback handler) { registeredCallback = handler; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback registered = registeredCallback;
            LogCallback subscribers = logMessageReceived;
            if (registered != null) registered(condition, stackTrace, type);
            if (subscribers != null) subscribers(condition, stackTrace, type);
        }
    }
}
