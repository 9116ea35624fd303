// Stand-in for the Unity engine's TouchScreenKeyboard: an on-screen keyboard that stays open with its initial text.
namespace UnityEngine
{
    public sealed class TouchScreenKeyboard
    {
        TouchScreenKeyboard(string text) { this.text = text; }

        public string text { get; set; }
        public bool done { get; private set; }
        public bool wasCanceled { get; private set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            return new TouchScreenKeyboard(text ?? "");
        }
    }

    public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }
}
