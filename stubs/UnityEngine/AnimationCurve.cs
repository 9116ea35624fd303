// Stand-in for the Unity engine's AnimationCurve: only held in serialized fields; evaluates nothing.
namespace UnityEngine
{
    public class AnimationCurve
    {
    }
}
