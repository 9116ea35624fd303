// Stand-in for the Unity engine's TextAsset: a text file from the Resources folder.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] content;

        public TextAsset() : this(new byte[0]) { }
        internal TextAsset(byte[] content) { this.content = content; }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(content);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString() { return text; }
    }
}
