// Stand-in for the Unity engine's Gizmos: editor drawing, which draws nothing here; the colour is kept.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
