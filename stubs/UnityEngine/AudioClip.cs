// Stand-in for the Unity engine's AudioClip: sound data that is never decoded or loaded, so its length stays 0.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public float length { get; }
    }
}
