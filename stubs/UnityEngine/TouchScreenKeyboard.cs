// Stand-in for the Unity engine's TouchScreenKeyboard: an on-screen keyboard that stays open with its initial text
// until the host types into it and closes it (EngineHost.KeyboardEnter).
namespace UnityEngine
{
    public sealed class TouchScreenKeyboard
    {
        TouchScreenKeyboard(string text) { this.text = text; }

        /// <summary>The keyboard open now (the last one opened and not yet closed), or null.</summary>
        internal static TouchScreenKeyboard open;

        public string text { get; set; }
        public bool done { get; internal set; }
        public bool wasCanceled { get; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            return open = new TouchScreenKeyboard(text ?? "");
        }
    }

    public enum TouchScreenKeyboardType { Default = 0 }
}
