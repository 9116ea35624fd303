// Stand-in for the Unity engine's AssetBundle: a blank bundle whose assets load as blank placeholders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        Object main;

        public Object mainAsset
        {
            get
            {
                if (main == null) main = Resources.Placeholder(typeof(Texture2D), name);
                return main;
            }
        }

        public Object Load(string name) { return Load(name, typeof(Object)); }

        public Object Load(string name, Type type)
        {
            if (destroyed) return null;
            string key = name + "|" + type.FullName;
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset != null) return asset;
            // Any name yields a placeholder, even one the bundle lacks, whereas Unity's Load gives
            // null.
            asset = Resources.Placeholder(type, name);
            loaded[key] = asset;
            return asset;
        }

        public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest(Load(name, type)); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object asset in loaded.Values) EngineHost.DestroyNow(asset);
            loaded.Clear();
            destroyed = true;
        }
    }
}
