// Stand-in for the Unity engine's Resources: text files from the Resources folder, blank placeholders for the rest.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        const int PlaceholderDepth = 3;
        const int SerializedDepth = 7;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            if (type == null) type = typeof(Object);
            string key = path.Replace('\\', '/').Trim('/').ToLowerInvariant();
            string name = Path.GetFileName(path.Replace('\\', '/').TrimEnd('/'));
            Object asset;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                if (cache.TryGetValue("text|" + key, out asset) && Object.IsAlive(asset)) return asset;
                string file = FindFile(path);
                if (file != null)
                {
                    asset = new TextAsset(File.ReadAllBytes(file)) { name = name };
                    cache["text|" + key] = asset;
                    return asset;
                }
                if (type == typeof(TextAsset)) return null;
            }
            // For a GameObject or component path that has no asset, this stub still returns a
            // blank template and caches it so later loads share it, whereas Unity's Load returns
            // null.
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject template;
                if (!cache.TryGetValue("prefab|" + key, out asset) || !Object.IsAlive(asset))
                {
                    asset = template = Template(name, path);
                    cache["prefab|" + key] = template;
                }
                else template = (GameObject)asset;
                if (!typeof(Component).IsAssignableFrom(type)) return template;
                // If the template lacks the component, a blank one is added here, while Unity's
                // Load returns null for a prefab that lacks that component.
                return template.GetComponent(type) ?? AddTemplateComponent(template, type);
            }
            string otherKey = type.FullName + "|" + key;
            if (cache.TryGetValue(otherKey, out asset) && Object.IsAlive(asset)) return asset;
            // Any other Object type gets a blank instance here instead of the null that Unity
            // returns for a missing asset.
            asset = Placeholder(type, name);
            View view = asset == null ? null : View.For(path.Replace('\\', '/').Trim('/'));
            if (view != null) view.ApplyTo(asset);
            if (asset != null) cache[otherKey] = asset;
            return asset;
        }

        /// <summary>
        /// The asset is loaded in full before the request is created, whereas Unity's request
        /// finishes over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(Load(path, type)); }

        /// <summary>
        /// Only the cache entries that point to this object are removed, and the object itself
        /// stays usable, so a later Load builds a new one, while Unity frees the asset's data from
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string key in new List<string>(cache.Keys))
                if (ReferenceEquals(cache[key], assetToUnload)) cache.Remove(key);
        }

        /// <summary>
        /// Nothing is freed here, whereas Unity unloads the assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var found = new List<Object>(Object.FindObjects(type, true, false));
            foreach (Object asset in cache.Values)
                if (Object.IsAlive(asset) && !(asset is GameObject) && type.IsInstanceOfType(asset) && !found.Contains(asset)) found.Add(asset);
            return found.ToArray();
        }

        internal static Object Placeholder(Type type, string name)
        {
            if (type == null || type == typeof(Object) || type == typeof(GameObject)) return Template(name);
            if (typeof(Component).IsAssignableFrom(type)) return type.IsAbstract ? null : AddTemplateComponent(Template(name), type);
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || typeof(TextAsset).IsAssignableFrom(type)) return null;
            var blank = (Object)Object.CreateBlank(type);
            blank.name = name;
            return blank;
        }

        internal static void ClearCache() { cache.Clear(); View.ClearCache(); }

        internal static void Forget(GameObject root)
        {
            if (!root.isAsset) return;
            foreach (string key in new List<string>(cache.Keys))
                if (ReferenceEquals(cache[key], root)) cache.Remove(key);
        }

        static GameObject Template(string name, string path = null)
        {
            var go = new GameObject(name);
            go.isAsset = true;
            go.isBlank = true;
            go.isPrefab = true;
            View view = path == null ? null : View.For(path.Replace('\\', '/').Trim('/'));
            if (view != null) view.Build(go);
            return go;
        }

        static Component AddTemplateComponent(GameObject template, Type type)
        {
            if (type.IsAbstract) return null;
            return AddBlankComponent(template, type);
        }

        internal static Component AddBlankComponent(GameObject blank, Type type)
        {
            Component c = blank.AddComponent(type, false);
            FillFields(c, 0, new List<Component> { c });
            blank.Wake(c);
            return c;
        }

        static void FillFields(Component c, int depth, List<Component> chain)
        {
            View.Place place = View.Place.Of(c.gameObject);
            place.Apply(c, "");
            FillObject(c, c.GetType(), c.gameObject, place, "", 0, depth, chain);
        }

        // Like Unity's deserialization of a blank prefab: every serialized field the view doesn't name holds a blank
        // object (a child named after the field), an empty array or list, "" for text, or an instance of its
        // [Serializable] class filled in turn.
        static void FillObject(object target, Type type, GameObject owner, View.Place place, string prefix, int nesting, int depth, List<Component> chain)
        {
            for (Type t = type; t != null && t != typeof(object) && !Object.IsEngineCoreType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Object.IsSerialized(f) || place.Has(prefix + f.Name)) continue;
                    Type ft = f.FieldType;
                    object current = f.GetValue(target);
                    if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                    {
                        if (Object.IsAlive(current as Object) || ft.IsAbstract) continue;
                        Component ancestor = chain.Find(a => a.GetType() == ft);
                        if (ancestor != null) { f.SetValue(target, ancestor); continue; }
                        GameObject child = View.ObjectAt(owner, prefix.Replace('.', '/') + f.Name);
                        // A GameObject field may hold a prefab as well as a part of this one.
                        if (ft == typeof(GameObject)) { child.isPrefab = true; f.SetValue(target, child); continue; }
                        if (ft == typeof(Transform)) { f.SetValue(target, child.transform); continue; }
                        Component value = child.components.Find(x => !x.destroyed && ft.IsInstanceOfType(x));
                        if (value != null) { f.SetValue(target, value); continue; }
                        value = child.AddComponent(ft, false);
                        f.SetValue(target, value);
                        if (depth < PlaceholderDepth)
                        {
                            chain.Add(value);
                            View.Place childPlace = View.Place.Of(child);
                            childPlace.Apply(value, "");
                            FillObject(value, value.GetType(), child, childPlace, "", 0, depth + 1, chain);
                            chain.RemoveAt(chain.Count - 1);
                        }
                        child.Wake(value);
                    }
                    else if (current == null && ft == typeof(string)) f.SetValue(target, "");
                    else if (current == null && ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (current == null && ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (IsSerializableClass(ft) && nesting < SerializedDepth)
                    {
                        object value = current ?? Object.CreateBlank(ft);
                        string inner = prefix + f.Name + ".";
                        place.Apply(value, inner);
                        FillObject(value, ft, owner, place, inner, nesting + 1, depth, chain);
                        f.SetValue(target, value);
                    }
                }
            }
        }

        /// <summary>An instance of a [Serializable] class whose object fields hold the (blank) objects below a path of the view.</summary>
        internal static object SerializedAt(Type type, GameObject root, string path)
        {
            object value = Object.CreateBlank(type);
            FillObject(value, type, root, View.Place.Of(root), path.Replace('/', '.') + ".", 1, 0, new List<Component>());
            return value;
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.Assembly.GetName().Name.StartsWith("System");
        }

        static bool IsObjectType(Type t) { return typeof(Object).IsAssignableFrom(t); }

        internal static string FindFile(string path, string extension = null)
        {
            string dir = EngineHost.resourcesPath;
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) return null;
            string[] parts = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = Match(Directory.GetDirectories(dir), parts[i], false);
                if (dir == null) return null;
            }
            if (extension != null) return Match(Directory.GetFiles(dir), parts[parts.Length - 1] + extension, false);
            return Match(Directory.GetFiles(dir), parts[parts.Length - 1], true);
        }

        static string Match(string[] entries, string name, bool withoutExtension)
        {
            string loose = null;
            Array.Sort(entries, StringComparer.Ordinal);
            foreach (string entry in entries)
            {
                if (withoutExtension && (entry.EndsWith(".meta", StringComparison.OrdinalIgnoreCase) || entry.EndsWith(".view", StringComparison.OrdinalIgnoreCase))) continue;
                string entryName = withoutExtension ? Path.GetFileNameWithoutExtension(entry) : Path.GetFileName(entry);
                if (entryName == name) return entry;
                if (loose == null && string.Equals(entryName, name, StringComparison.OrdinalIgnoreCase)) loose = entry;
            }
            return loose;
        }
    }
}
