// Stand-in for the Unity engine's Rigidbody: no simulation runs; velocities and flags are kept.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
    }

    public enum RigidbodyInterpolation { None = 0, Interpolate = 1 }
}
