// Stand-in for the Unity engine's KeyCode: the keys the code asks about.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27, Space = 32, Slash = 47, BackQuote = 96, Q = 113,
        RightArrow = 275, LeftArrow = 276, Home = 278, RightShift = 303, LeftShift = 304
    }
}
