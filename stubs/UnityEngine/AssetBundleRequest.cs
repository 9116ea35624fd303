// Stand-in for the Unity engine's AssetBundleRequest: the result of AssetBundle.LoadAsync.
namespace UnityEngine
{
    public sealed class AssetBundleRequest : AsyncOperation
    {
        readonly Object loaded;

        internal AssetBundleRequest(Object loaded) : base(true) { this.loaded = loaded; }

        public Object asset { get { return loaded; } }
    }
}
