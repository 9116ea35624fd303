// Stand-in for the Unity engine's Renderer and its kinds: nothing is drawn; the enabled flag and materials are kept.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;

        public bool enabled { get; set; }

        public Renderer() { enabled = true; }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { shared = value == null ? new Material[0] : new[] { value }; instanced = false; }
        }

        /// <summary>
        /// Read-only here, unlike Unity, where materials can also be assigned.
        /// </summary>
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    for (int i = 0; i < shared.Length; i++)
                        if (shared[i] != null) shared[i] = new Material(shared[i]);
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; }
        public Transform rootBone { get; set; }

        public SkinnedMeshRenderer() { bones = new Transform[0]; }
    }

    public class TrailRenderer : Renderer
    {
    }
}
