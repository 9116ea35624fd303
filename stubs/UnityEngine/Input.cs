// Stand-in for the Unity engine's Input: a device lying flat face up with no mouse buttons held; touches and key
// presses are the ones the host delivers (EngineHost.Touch, EngineHost.Key), each seen for the frames it lasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly List<Touch> current = new List<Touch>();
        static readonly List<Touch> pending = new List<Touch>();
        static int lastFrame = -1;

        static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysHeld = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { Current(); return keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { Current(); return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { Current(); return keysUp.Contains(key); }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.FaceUp; } }
        public static int touchCount { get { return Current().Count; } }
        public static Touch[] touches { get { return Current().ToArray(); } }

        public static Touch GetTouch(int index)
        {
            List<Touch> list = Current();
            if (index < 0 || index >= list.Count) throw new IndexOutOfRangeException("Index out of bounds.");
            return list[index];
        }

        /// <summary>
        /// A new frame: ended touches are gone and the others rest, then each finger takes its next delivered change
        /// (one a frame, so a press and a release delivered together are both seen).
        /// </summary>
        static List<Touch> Current()
        {
            if (lastFrame == Time.frameCount) return current;
            lastFrame = Time.frameCount;
            // A pressed key goes down in one frame and comes up in the next.
            keysUp.Clear();
            keysUp.UnionWith(keysHeld);
            keysHeld.Clear();
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            keysHeld.UnionWith(pendingKeys);
            pendingKeys.Clear();
            current.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < current.Count; i++)
                current[i] = new Touch(current[i].fingerId, current[i].position, Vector2.zero, TouchPhase.Stationary);
            var taken = new HashSet<int>();
            foreach (Touch next in pending.ToArray())
            {
                if (!taken.Add(next.fingerId)) continue;
                pending.Remove(next);
                int i = current.FindIndex(t => t.fingerId == next.fingerId);
                Vector2 delta = i < 0 || next.phase == TouchPhase.Began ? Vector2.zero : next.position - current[i].position;
                var touch = new Touch(next.fingerId, next.position, delta, next.phase);
                if (i < 0) current.Add(touch); else current[i] = touch;
            }
            return current;
        }

        internal static void Clear() { current.Clear(); pending.Clear(); pendingKeys.Clear(); keysHeld.Clear(); lastFrame = -1; }

        internal static void Press(KeyCode key) { pendingKeys.Add(key); }

        internal static void Deliver(int fingerId, TouchPhase phase, Vector2 position)
        {
            pending.Add(new Touch(fingerId, position, Vector2.zero, phase));
        }
    }

    public struct Touch
    {
        internal Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
        {
            this.fingerId = fingerId;
            this.position = position;
            this.deltaPosition = deltaPosition;
            this.phase = phase;
        }

        public int fingerId { get; }
        public Vector2 position { get; }
        public Vector2 deltaPosition { get; }
        public TouchPhase phase { get; }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum DeviceOrientation { FaceUp = 5, FaceDown = 6 }
}
