// Stand-in for the Unity engine's Component: something attached to a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        /// <summary>
        /// After the component is destroyed this still returns its owner, and so does transform,
        /// where Unity throws MissingReferenceException; only the GetComponent calls below check.
        /// </summary>
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner != null ? owner.transform : null; } }
        public override string name
        {
            get { return owner != null ? owner.name : base.name; }
            set { if (owner != null) owner.name = value; else base.name = value; }
        }

        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        GameObject Owner
        {
            get
            {
                if (destroyed || owner == null)
                    throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
                return owner;
            }
        }

        public T GetComponent<T>() { return Owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return Owner.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return Owner.GetComponentInParent<T>(); }
        public T[] GetComponentsInChildren<T>() { return Owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Owner.GetComponentsInChildren<T>(includeInactive); }
    }
}
