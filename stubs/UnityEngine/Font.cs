// Stand-in for the Unity engine's Font: a named asset with no glyphs.
namespace UnityEngine
{
    public sealed class Font : Object
    {
    }
}
