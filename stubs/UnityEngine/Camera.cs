// Stand-in for the Unity engine's Camera: draws nothing; keeps its settings and projects points with a plain perspective from its transform.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; }
        public float nearClipPlane { get; set; }
        public float farClipPlane { get; set; }
        public float depth { get; set; }
        public int cullingMask { get; set; }
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public RenderTexture targetTexture { get; set; }

        public Camera()
        {
            fieldOfView = 60f;
            nearClipPlane = 0.3f;
            farClipPlane = 1000f;
            cullingMask = -1;
            backgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0.0196078438f);
            clearFlags = CameraClearFlags.Skybox;
        }

        /// <summary>
        /// This returns the first enabled Camera of any tag, whereas Unity's Camera.main takes only
        /// one tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>
        /// These always cover the whole screen or target texture, as there is no viewport rect
        /// here, whereas in Unity a viewport rect can make them smaller.
        /// </summary>
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        public void Render() { }

        float HalfHeightAtUnitDepth() { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = HalfHeightAtUnitDepth() * local.z;
            float w = h * aspect;
            if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + local.x / (2f * w), 0.5f + local.y / (2f * h), local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float vx = pixelWidth > 0 ? position.x / pixelWidth : 0.5f;
            float vy = pixelHeight > 0 ? position.y / pixelHeight : 0.5f;
            float h = HalfHeightAtUnitDepth() * position.z;
            Vector3 local = new Vector3((vx - 0.5f) * 2f * h * aspect, (vy - 0.5f) * 2f * h, position.z);
            Transform t = transform;
            return t.position + t.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2 }
}
