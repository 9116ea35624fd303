// Stand-in for the Unity engine's Light and lightmap settings: nothing is lit; the values set are kept.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public bool alreadyLightmapped { get; set; }
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; }
        public static LightmapsMode lightmapsMode { get; set; }

        static LightmapSettings() { lightmaps = new LightmapData[0]; }
    }

    public enum LightmapsMode { Single = 0 }
}
