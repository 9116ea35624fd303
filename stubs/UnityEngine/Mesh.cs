// Stand-in for the Unity engine's Mesh and MeshFilter: no geometry; nothing sets the bounds or the mesh, so they stay empty.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Bounds bounds { get; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; }
    }
}
