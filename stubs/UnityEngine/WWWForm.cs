// Stand-in for the Unity engine's WWWForm: the body of a POST; the code adds no fields to it, so the body is empty.
namespace UnityEngine
{
    public sealed class WWWForm
    {
        public byte[] data { get { return new byte[0]; } }
    }
}
