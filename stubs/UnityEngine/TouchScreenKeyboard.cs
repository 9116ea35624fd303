// Stand-in for the Unity engine's TouchScreenKeyboard: an on-screen keyboard that stays open with its initial text.
namespace UnityEngine
{
    public sealed class TouchScreenKeyboard
    {
        TouchScreenKeyboard(string text) { this.text = text; }

        public string text { get; set; }
        public bool done { get; }
        public bool wasCanceled { get; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            return new TouchScreenKeyboard(text ?? "");
        }
    }

    public enum TouchScreenKeyboardType { Default = 0 }
}
