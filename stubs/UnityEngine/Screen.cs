// Stand-in for the Unity engine's Screen: a fixed 1280x720 display.
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed 1280x720 at 60 Hz here; Unity reports the real display.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }
}
