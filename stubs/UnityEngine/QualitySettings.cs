// Stand-in for the Unity engine's QualitySettings: the values set are kept.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static BlendWeights blendWeights { get; set; }
        public static float shadowDistance { get; set; }

        static QualitySettings()
        {
            blendWeights = BlendWeights.TwoBones;
            shadowDistance = 150f;
        }
    }

    public enum BlendWeights { TwoBones = 2 }
}
