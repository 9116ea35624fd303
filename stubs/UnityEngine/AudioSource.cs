// Stand-in for the Unity engine's AudioSource: plays nothing; keeps clip, volume and pitch and whether Play was called.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioSource()
        {
            volume = 1f;
            pitch = 1f;
        }

        public AudioClip clip { get; set; }
        public float volume { get; set; }
        public float pitch { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }
}
