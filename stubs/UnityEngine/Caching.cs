// Stand-in for the Unity engine's Caching: an asset bundle cache that is always ready and always empty.
namespace UnityEngine
{
    public static class Caching
    {
        public static bool ready { get { return true; } }
        public static bool IsVersionCached(string url, int version) { return false; }
    }
}
