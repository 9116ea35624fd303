// Stand-in for the Unity engine's Application: platform facts, network reachability, level loading, quit and the log callback.
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage { English = 10 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static string loadedLevelNameValue = "";

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        /// <summary>
        /// The device's only network here is the loopback link to the game server: it is down while a request finds
        /// nothing answering there (WWW), up again once one is answered.
        /// </summary>
        public static NetworkReachability internetReachability { get { return networkReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; } }
        internal static volatile bool networkReachable = true;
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

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback subscribers = logMessageReceived;
            if (subscribers != null) subscribers(condition, stackTrace, type);
        }
    }
}
