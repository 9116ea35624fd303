// Stand-in for the Unity engine's immediate-mode GUI: nothing is drawn; each pass of OnGUI records the windows and
// controls it lays out (EngineHost.GuiControls reads the last pass), and a control the host pressed
// (EngineHost.GuiPress) answers as clicked on the next pass; the other controls return the values passed in.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin currentSkin = new GUISkin();
        static List<string> drawing = new List<string>(), drawn = new List<string>();
        static string pressed;

        public static GUISkin skin { get { return currentSkin; } }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Record("window " + text);
            func(id);
            return clientRect;
        }

        /// <summary>
        /// The body is empty: in Unity this lets the user drag the window, but here no window ever
        /// moves.
        /// </summary>
        public static void DragWindow(Rect position) { }

        internal static void BeginPass() { drawing = new List<string>(); }

        internal static void EndPass() { drawn = drawing; }

        internal static IList<string> Drawn { get { return drawn; } }

        internal static void Press(string text) { pressed = text; }

        internal static void Record(string line) { drawing.Add(line); }

        /// <summary>Whether the host pressed the control with this text (once).</summary>
        internal static bool Pressed(string text)
        {
            if (pressed != text) return false;
            pressed = null;
            return true;
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// The argument is ignored, as are all options, since no layout is computed, unlike Unity,
        /// where options size the control.
        /// </summary>
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("  box " + text); }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            GUI.Record("  button " + text);
            return GUI.Pressed(text);
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            GUI.Record("  input " + text);
            return text;
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            GUI.Record("  toggle " + text + ": " + (value ? "on" : "off"));
            return GUI.Pressed(text) ? !value : value;
        }

        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options)
        {
            GUI.Record("  toolbar " + string.Join(" | ", texts) + ": " + texts[selected]);
            for (int i = 0; i < texts.Length; i++)
                if (GUI.Pressed(texts[i])) return i;
            return selected;
        }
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
