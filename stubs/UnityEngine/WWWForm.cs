// Stand-in for the Unity engine's WWWForm: the body of a POST and its headers; the code adds no fields to it, so the body is empty.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        public byte[] data { get { return new byte[0]; } }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
    }
}
