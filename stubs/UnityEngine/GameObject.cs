// Stand-in for the Unity engine's GameObject: a named, activatable holder of components with messages and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keptOnLoad;
        internal bool isAsset;
        // A blank placeholder stands for prefab content that isn't shipped: asked for an engine or UI library component
        // it lacks, it grows a blank one; one that stands for a whole prefab grows the game's own scripts too.
        internal bool isBlank;
        internal bool isPrefab;
        // The view of the prefab this object is the root of (see View), copied to its clones.
        internal View view;
        readonly Transform ownTransform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = (Transform)AttachNew(typeof(Transform));
            EngineHost.gameObjects.Add(this);
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy { get { return ActiveInTree() && !ownTransform.Root().gameObject.isAsset; } }

        internal bool ActiveInTree()
        {
            for (Transform t = ownTransform; t != null; t = t.parentTransform)
                if (!t.gameObject.activeSelfValue) return false;
            return true;
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            bool now = activeInHierarchy;
            if (!was && now) EngineHost.Activate(this);
            else if (was && !now) EngineHost.Deactivate(this);
        }

        internal Component AttachNew(Type type)
        {
            var c = (Component)CreateBlank(type);
            c.owner = this;
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) EngineHost.behaviours.Add(mb);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) { return AddComponent(type, true); }

        internal Component AddComponent(Type type, bool wake)
        {
            if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            foreach (CustomAttributeData a in type.GetCustomAttributesData())
            {
                if (a.AttributeType.Name != "RequireComponent") continue;
                foreach (CustomAttributeTypedArgument arg in a.ConstructorArguments)
                {
                    Type required = arg.Value as Type;
                    if (required != null && GetComponent(required) == null && required != type) AddComponent(required);
                }
            }
            Component c = AttachNew(type);
            if (wake) Wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T) return (T)(object)c;
            return (T)(object)Blank(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return Blank(type);
        }

        internal void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy) EngineHost.Wake(mb);
        }

        Component Blank(Type type)
        {
            if (!isBlank || destroyed || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) return null;
            if (!isPrefab && !IsLibraryType(type)) return null;
            return Resources.AddBlankComponent(this, type);
        }

        // The engine's own components and the UI library's (whose components carry an "NGUI/" menu entry).
        static bool IsLibraryType(Type type)
        {
            if (type.Assembly == typeof(GameObject).Assembly) return true;
            var menu = (AddComponentMenu)Attribute.GetCustomAttribute(type, typeof(AddComponentMenu), true);
            return menu != null && menu.componentMenu.StartsWith("NGUI/");
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T) result.Add((T)(object)c);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = Collect<T>(false, true);
            return found.Length > 0 ? found[0] : (T)(object)Blank(typeof(T));
        }

        public T[] GetComponentsInChildren<T>() { return Collect<T>(false, false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(includeInactive, false); }

        T[] Collect<T>(bool includeInactive, bool firstOnly)
        {
            var result = new List<T>();
            if (includeInactive || ActiveInTree()) CollectInto(ownTransform, includeInactive, firstOnly, result);
            return result.ToArray();
        }

        static void CollectInto<T>(Transform t, bool includeInactive, bool firstOnly, List<T> result)
        {
            foreach (Component c in t.gameObject.components)
            {
                if (!c.destroyed && c is T) { result.Add((T)(object)c); if (firstOnly) return; }
            }
            foreach (Transform child in t.children.ToArray())
            {
                if (child.destroyed || (!includeInactive && !child.gameObject.activeSelfValue)) continue;
                CollectInto(child, includeInactive, firstOnly, result);
                if (firstOnly && result.Count > 0) return;
            }
        }

        public T GetComponentInParent<T>()
        {
            if (!ActiveInTree()) return default(T);
            // A lookup only, as in Unity: no blank object on the way up grows the component.
            for (Transform t = ownTransform; t != null; t = t.parentTransform)
                foreach (Component c in t.gameObject.components)
                    if (!c.destroyed && c is T) return (T)(object)c;
            return default(T);
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Unity sends no message to an inactive object, but this stub delivers to every live
        /// script here whether or not the object is active in the hierarchy.
        /// </summary>
        bool Deliver(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                MethodInfo m = EngineHost.FindMessage(mb.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
                object result = EngineHost.Call(m, mb, args);
                IEnumerator routine = result as IEnumerator;
                if (routine != null) mb.StartCoroutine(routine);
            }
            return received;
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineHost.gameObjects)
            {
                if (go.destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parentTransform;
                    match = t != null && t.gameObject.name == parts[i];
                }
                if (match && (!fromRoot || t.parentTransform == null)) return go;
            }
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Unity's CreatePrimitive also adds a matching collider and assigns the primitive's
            // mesh; this stub adds only a mesh filter and a mesh renderer, and sets no mesh.
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }
}
