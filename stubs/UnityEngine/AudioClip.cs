// Stand-in for the Unity engine's AudioClip: sound data that is never decoded; only its length is kept.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public float length { get; internal set; }
    }
}
