// Stand-in for the Unity engine's RaycastHit: what a physics ray hit (no physics runs, so none are produced).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }
}
