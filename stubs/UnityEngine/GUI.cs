// Stand-in for the Unity engine's immediate-mode GUI: no window is drawn; controls return the values passed in.
namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin currentSkin = new GUISkin();

        public static GUISkin skin { get { return currentSkin; } }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
        public static void DragWindow(Rect position) { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return selected; }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public sealed class GUISkin
    {
        public GUISkin() { box = new GUIStyle(); }

        public GUIStyle box { get; set; }
    }

    public sealed class GUIStyle
    {
        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment;
            wordWrap = other.wordWrap;
        }

        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
    }

    public enum TextAnchor { MiddleLeft = 3 }
}
