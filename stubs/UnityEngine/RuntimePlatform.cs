// Stand-in for the Unity engine's RuntimePlatform: the platforms the code tells apart.
namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
}
