// Stand-in for the Unity engine's Object: identity, "destroyed equals null", Destroy, Find and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId;
        internal int instanceId = Interlocked.Increment(ref nextInstanceId);
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public int GetInstanceID() { return instanceId; }

        public override bool Equals(object other)
        {
            if (other is Object) return this == (Object)other;
            return other == null && !IsAlive(this);
        }
        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !IsAlive(a), bNull = !IsAlive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return IsAlive(o); }

        public static void Destroy(Object obj) { EngineHost.QueueDestroy(obj); }
        public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

        /// <summary>
        /// Here any live object's GameObject gets the flag, whether it is a root or a child, while
        /// Unity applies DontDestroyOnLoad only to root objects.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject;
            if (ReferenceEquals(go, null) && obj is Component) go = ((Component)obj).gameObject;
            if (IsAlive(go)) go.keptOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjects(type, false, true);
            return found.Length > 0 ? found[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type) { return FindObjects(type, false, false); }

        internal static Object[] FindObjects(Type type, bool includeInactiveAndAssets, bool firstOnly)
        {
            var result = new List<Object>();
            foreach (GameObject go in EngineHost.gameObjects.ToArray())
            {
                if (go.destroyed) continue;
                if (!includeInactiveAndAssets && !go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) result.Add(go);
                else foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) result.Add(c);
                if (firstOnly && result.Count > 0) break;
            }
            return result.ToArray();
        }

        public static Object Instantiate(Object original)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (component != null) go = component.gameObject;
            if (go == null)
            {
                // A non-GameObject original is cloned field for field here, so its arrays, lists
                // and other references are shared with the copy, where Unity's Instantiate copies
                // the serialized data and gives the clone its own.
                Object copy = (Object)original.MemberwiseClone();
                copy.instanceId = Interlocked.Increment(ref nextInstanceId);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneShell(go, null, map, pairs);
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
            clone.name = go.name + "(Clone)";
            clone.transform.localPosition = go.transform.position;
            clone.transform.localRotation = go.transform.rotation;
            if (clone.activeInHierarchy) EngineHost.Activate(clone);
            return component != null ? map[component] : clone;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        static GameObject CloneShell(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name);
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelf;
            go.isBlank = source.isBlank;
            go.isPrefab = source.isPrefab;
            go.view = source.view;
            map[source] = go;
            map[source.transform] = go.transform;
            Transform t = go.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (parent != null) t.Attach(parent);
            foreach (Component c in source.components.ToArray())
            {
                if (c.destroyed || c is Transform) continue;
                Component copy = go.AttachNew(c.GetType());
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)copy).enabledValue = b.enabledValue;
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.transform.children.ToArray())
                if (!child.destroyed) CloneShell(child.gameObject, t, map, pairs);
            return go;
        }

        internal static bool IsEngineCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(GameObject);
        }

        /// <summary>
        /// Here every field except delegates is copied, serialized or not, whereas Unity's
        /// Instantiate carries over only serialized fields and leaves the others as a new instance
        /// holds them.
        /// </summary>
        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && !IsEngineCoreType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(target, Remap(f.GetValue(source), map, IsSerialized(f), 0));
                }
            }
        }

        // A serialized field's [Serializable] class instances are copied by value, their references remapped, as Unity's
        // serialization copies them; other values are shared.
        static object Remap(object value, Dictionary<Object, Object> map, bool serialized, int depth)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Array array = value as Array;
            if (array != null)
            {
                if (array.GetType().GetElementType().IsValueType && !IsSerializableStruct(array.GetType().GetElementType())) return array.Clone();
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map, serialized, depth), i);
                return copy;
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) list.Add(Remap(item, map, serialized, depth));
                return list;
            }
            // Here the copy stops after 7 nested levels and deeper values are shared, while
            // Unity's serializer allows 10 levels.
            if (serialized && value != null && depth < 7 && (Resources.IsSerializableClass(value.GetType()) || IsSerializableStruct(value.GetType())))
            {
                object copy = CreateBlank(value.GetType());
                for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(copy, Remap(f.GetValue(value), map, IsSerialized(f), depth + 1));
                return copy;
            }
            return value;
        }

        // A [Serializable] struct of the game's (a row of a reward table) holds references to remap too.
        static bool IsSerializableStruct(Type t)
        {
            return t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.IsDefined(typeof(SerializableAttribute), false) && !t.Assembly.GetName().Name.StartsWith("System");
        }

        // A field Unity serializes: public or marked [SerializeField], neither [NonSerialized] nor readonly.
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly) return false;
            if (f.IsPublic) return true;
            foreach (object a in f.GetCustomAttributes(false))
                if (a.GetType().Name == "SerializeField") return true;
            return false;
        }

        internal static object CreateBlank(Type type)
        {
            object o;
            try { o = Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { o = RuntimeHelpers.GetUninitializedObject(type); }
            Object obj = o as Object;
            if (obj != null && obj.instanceId == 0) { obj.instanceId = Interlocked.Increment(ref nextInstanceId); obj.objectName = ""; }
            return o;
        }
    }
}
