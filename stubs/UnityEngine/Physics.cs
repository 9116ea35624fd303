// Stand-in for the Unity engine's Physics: there is no physics world, so rays hit nothing.
namespace UnityEngine
{
    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { return new RaycastHit[0]; }
    }
}
