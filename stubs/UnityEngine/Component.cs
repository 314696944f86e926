// Stand-in for the Unity engine (UnityEngine.Component, Behaviour): a part of a GameObject, with the shortcuts
// that scripts call bare; Behaviour adds enabled, which drives OnEnable/OnDisable through Engine.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return _go.transform; } }
        public override string name { get { return _go.name; } set { _go.name = value; } }
        public string tag { get { return _go.tag; } set { _go.tag = value; } }
        public Camera camera { get { return _go.camera; } }
        public Animation animation { get { return _go.animation; } }
        public Renderer renderer { get { return _go.renderer; } }
        public Collider collider { get { return _go.collider; } }
        public Rigidbody rigidbody { get { return _go.rigidbody; } }
        public ParticleSystem particleSystem { get { return _go.particleSystem; } }

        public Component GetComponent(Type type) { return _go.GetComponent(type); }
        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
        public Component GetComponent(string type) { return _go.GetComponent(type); }
        public Component[] GetComponentsInChildren(Type type) { return _go.GetComponentsInChildren(type); }
        public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { _go.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { _go.SendMessage(methodName, null, options); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; if (this is MonoBehaviour) Engine.Refresh(_go, false); }
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
