// Stand-in for the Unity engine's Time: frame clock advanced by EngineHost.Frame.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// Changes only when set, not with a real clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }

        internal static void Reset()
        {
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            scale = 1f;
        }
    }
}
