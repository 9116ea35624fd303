// Stand-in for the Unity player loop: the host and the tests run frames and quit through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
        static string pendingLevelName;
        static AsyncOperation pendingLevelOperation;

        public static string resourcesPath { get; set; }
        public static string persistentDataPath { get; set; }
        public static string deviceUniqueIdentifier { get; set; }
        public static bool quitRequested { get; internal set; }

        static EngineHost()
        {
            resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            persistentDataPath = Path.Combine(Path.GetTempPath(), "unityengine-standin", "persistent");
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                deviceUniqueIdentifier = BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }

        public static IEnumerable<GameObject> AllObjects()
        {
            var result = new List<GameObject>();
            foreach (GameObject go in gameObjects)
                if (!go.destroyed && !go.transform.Root().gameObject.isAsset) result.Add(go);
            return result;
        }

        public static void Frame(float deltaTime)
        {
            if (deltaTime < 0f) deltaTime = 0f;
            Time.frameCount++;
            Time.realtimeSinceStartup += deltaTime;
            Time.unscaledDeltaTime = deltaTime;
            // Time.deltaTime is the step times timeScale with no upper bound, unlike Unity, which
            // caps it at Time.maximumDeltaTime.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Runnable(mb) && !mb.started) RunStart(mb);
            // No FixedUpdate is ever sent and no physics steps run between frames, unlike Unity's
            // player loop.
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!Runnable(mb)) continue;
                if (!mb.started) { RunStart(mb); if (!Runnable(mb)) continue; }
                Send(mb, "Update");
            }
            foreach (Coroutine co in coroutines.ToArray())
                if (co.Ready(false)) co.Step();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Runnable(mb) && mb.started) Send(mb, "LateUpdate");
            // End-of-frame coroutines resume here, before OnGUI is sent, while Unity resumes them
            // only after the frame's GUI has been drawn.
            foreach (Coroutine co in coroutines.ToArray())
                if (co.Ready(true)) co.Step();
            GUI.BeginPass();
            // OnGUI is sent once a frame; Unity calls it several times a frame, once for each GUI
            // event such as layout, repaint and input.
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Runnable(mb) && mb.started) Send(mb, "OnGUI");
            GUI.EndPass();
            if (pendingLevelOperation != null) LoadPendingLevel();
            // Queued objects are destroyed only here, after coroutines, LateUpdate and OnGUI;
            // Unity destroys them once the current Update loop ends, before rendering.
            ProcessDestroyQueue();
            coroutines.RemoveAll(c => c.done || !Object.IsAlive(c.owner));
            behaviours.RemoveAll(b => b.destroyed);
            gameObjects.RemoveAll(g => g.destroyed);
        }

        /// <summary>A finger's press, move or release at a screen point, seen by Input from the next frame on.</summary>
        public static void Touch(int fingerId, TouchPhase phase, Vector2 position)
        {
            Input.Deliver(fingerId, phase, position);
        }

        /// <summary>A key pressed and let go (the device's back button is Escape), seen by Input over the next two frames.</summary>
        public static void Key(KeyCode key)
        {
            Input.Press(key);
        }

        /// <summary>Presses the immediate-mode GUI control with this text (a button, toggle or toolbar entry) on the next pass.</summary>
        public static void GuiPress(string text)
        {
            GUI.Press(text);
        }

        /// <summary>The windows and controls the last pass of OnGUI laid out, one a line, and the on-screen keyboard when one is open.</summary>
        public static IList<string> GuiControls()
        {
            var controls = new List<string>(GUI.Drawn);
            if (TouchScreenKeyboard.open != null) controls.Add("keyboard open: " + TouchScreenKeyboard.open.text);
            return controls;
        }

        /// <summary>Types the text into the open on-screen keyboard and closes it; false when none is open.</summary>
        public static bool KeyboardEnter(string text)
        {
            TouchScreenKeyboard keyboard = TouchScreenKeyboard.open;
            if (keyboard == null) return false;
            keyboard.text = text;
            keyboard.done = true;
            TouchScreenKeyboard.open = null;
            return true;
        }

        public static void Quit()
        {
            // Only OnApplicationQuit is sent, to scripts not yet destroyed on active objects;
            // unlike Unity, no OnDisable or OnDestroy follows and nothing is torn down.
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.owner.activeInHierarchy) Send(mb, "OnApplicationQuit");
        }

        public static void Reset()
        {
            for (int pass = 0; pass < 4 && gameObjects.Count > 0; pass++)
            {
                foreach (GameObject go in gameObjects.ToArray())
                    if (!go.destroyed && go.transform.parentTransform == null) DestroyNow(go);
                gameObjects.RemoveAll(g => g.destroyed);
            }
            foreach (GameObject go in gameObjects)
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingLevelName = null;
            pendingLevelOperation = null;
            quitRequested = false;
            Time.Reset();
            Application.loadedLevelNameValue = "";
            Resources.ClearCache();
            PlayerPrefs.Reload();
            Input.Clear();
        }

        static bool Runnable(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabledValue && mb.owner.activeInHierarchy;
        }

        static void RunStart(MonoBehaviour mb)
        {
            mb.started = true;
            IEnumerator routine = Send(mb, "Start") as IEnumerator;
            if (routine != null) mb.StartCoroutine(routine);
        }

        static void LoadPendingLevel()
        {
            // The old level's root objects that are not assets or kept are queued for destruction,
            // but unlike Unity no objects of the new level are created; only the level name
            // changes.
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.destroyed && go.transform.parentTransform == null && !go.isAsset && !go.keptOnLoad) QueueDestroy(go);
            Application.loadedLevelNameValue = pendingLevelName;
            AsyncOperation op = pendingLevelOperation;
            pendingLevelName = null;
            pendingLevelOperation = null;
            op.Complete();
        }

        internal static AsyncOperation RequestLevel(string levelName)
        {
            if (pendingLevelOperation != null) pendingLevelOperation.Complete();
            pendingLevelName = levelName;
            pendingLevelOperation = new AsyncOperation();
            return pendingLevelOperation;
        }

        internal static void Activate(GameObject root)
        {
            foreach (GameObject go in root.transform.Subtree(false))
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!go.activeInHierarchy) break;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null) Wake(mb);
                }
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (!mb.destroyed && mb.enabledValue && !mb.enableCalled && mb.owner.activeInHierarchy)
            {
                mb.enableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject root)
        {
            var stopped = new HashSet<MonoBehaviour>(ReferenceEqualityComparer.Instance);
            foreach (GameObject go in root.transform.Subtree(false))
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null) continue;
                    stopped.Add(mb);
                    if (mb.enableCalled)
                    {
                        mb.enableCalled = false;
                        Send(mb, "OnDisable");
                    }
                }
            }
            StopCoroutines(stopped);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabledValue) Wake(mb);
            else if (mb.enableCalled)
            {
                mb.enableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        static void StopCoroutines(HashSet<MonoBehaviour> owners)
        {
            if (owners.Count == 0) return;
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && owners.Contains(co.owner)) co.Stop();
        }

        internal static void QueueDestroy(Object obj)
        {
            if (Object.IsAlive(obj) && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null) DestroyGameObject(go);
            else if (component is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (component != null) DestroyComponent(component);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.enableCalled) { mb.enableCalled = false; Send(mb, "OnDisable"); }
                if (mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
                StopCoroutines(new HashSet<MonoBehaviour>(ReferenceEqualityComparer.Instance) { mb });
            }
            if (c.owner != null) c.owner.components.Remove(c);
            c.destroyed = true;
        }

        static void DestroyGameObject(GameObject root)
        {
            var all = new List<GameObject>(root.transform.Subtree(true));
            var scripts = new HashSet<MonoBehaviour>(ReferenceEqualityComparer.Instance);
            foreach (GameObject go in all)
                foreach (Component c in go.components)
                    if (c is MonoBehaviour) scripts.Add((MonoBehaviour)c);
            foreach (GameObject go in all)
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.enableCalled) { mb.enableCalled = false; Send(mb, "OnDisable"); }
                }
            foreach (GameObject go in all)
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
                }
            StopCoroutines(scripts);
            Transform parent = root.transform.parentTransform;
            if (parent != null) parent.children.Remove(root.transform);
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            Resources.Forget(root);
        }

        static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            object value = args.Length == 1 ? args[0] : null;
            MethodInfo m = FindMessage(mb.GetType(), message, value);
            if (m == null) return null;
            return Call(m, mb, m.GetParameters().Length == 1 ? new[] { value } : null);
        }

        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!messageCache.TryGetValue(type, out byName)) messageCache[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] candidates;
            if (!byName.TryGetValue(name, out candidates))
            {
                var found = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) found.Add(m);
                byName[name] = candidates = found.ToArray();
            }
            MethodInfo withoutArgument = null, withArgument = null;
            foreach (MethodInfo m in candidates)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (withoutArgument == null) withoutArgument = m; continue; }
                Type p = ps[0].ParameterType;
                bool fits = value == null ? !p.IsValueType || Nullable.GetUnderlyingType(p) != null : p.IsInstanceOfType(value);
                if (fits && withArgument == null) withArgument = m;
            }
            if (value == null) return withoutArgument ?? withArgument;
            return withArgument ?? withoutArgument;
        }

        internal static object Call(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }
    }
}
