// Stand-in for the Unity engine's ResourceRequest: the result of Resources.LoadAsync.
namespace UnityEngine
{
    public sealed class ResourceRequest : AsyncOperation
    {
        readonly Object loaded;

        internal ResourceRequest(Object loaded) : base(true) { this.loaded = loaded; }

        public Object asset { get { return loaded; } }
    }
}
