// Stand-in for the Unity engine's Mesh and MeshFilter: no geometry; the bounds and the mesh reference are kept.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
