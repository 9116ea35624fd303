// Stand-in for the Unity engine's Input: a device with no keys, buttons or touches held, lying flat face up.
using System;

namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.FaceUp; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }

        public static Touch GetTouch(int index)
        {
            throw new IndexOutOfRangeException("Index out of bounds.");
        }
    }

    public struct Touch
    {
        public Vector2 position { get; }
        public Vector2 deltaPosition { get; }
        public TouchPhase phase { get; }
    }

    public enum TouchPhase { Began = 0, Ended = 3, Canceled = 4 }

    public enum DeviceOrientation { FaceUp = 5, FaceDown = 6 }
}
