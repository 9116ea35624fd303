// Stand-in for the Unity engine's RaycastHit: what a physics ray hit (no physics runs, so none are produced).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; }
        public Vector3 normal { get; }
        public float distance { get; }
        public Collider collider { get; }
    }
}
