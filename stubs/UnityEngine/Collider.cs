// Stand-in for the Unity engine's colliders and physic material: no physics runs; the enabled flag and material are kept.
namespace UnityEngine
{
    public class Collider : Component
    {
        public Collider() { enabled = true; }

        public bool enabled { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
    }

    public class MeshCollider : Collider
    {
    }

    public class Collider2D : Behaviour
    {
    }

    public sealed class BoxCollider2D : Collider2D
    {
    }

    public class PhysicMaterial : Object
    {
    }
}
