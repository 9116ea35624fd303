// Stand-in for the Unity engine's ParticleSystem: emits nothing; the start colour is kept.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public ParticleSystem() { startColor = Color.white; }

        public Color startColor { get; set; }

        public void Play() { }
    }
}
