// Stand-in for the Unity engine (UnityEngine.GameObject): a named object with a Transform and components,
// active state, tag and layer; it lives in the stand-in's scene (Engine) unless it is an asset (a prefab).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _asset, _keep;
        private Transform _transform;

        /// <summary>
        /// Any string is accepted in this stub, whereas Unity throws when a tag that is not defined
        /// in the project's tag list is assigned.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept here, whereas Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            _transform._go = this;
            _components.Add(_transform);
            Engine._objects.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        // True when the object is in the scene (not under an asset root) and not destroyed.
        internal bool InScene { get { return !_destroyed && !_transform.root.gameObject._asset; } }

        public bool activeInHierarchy { get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            _activeSelf = value;
            Engine.Refresh(this);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in _transform.GetComponentsInChildren<Transform>(true)) t.gameObject._activeSelf = state;
            Engine.Refresh(this);
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c._go = this;
            if (c is MonoBehaviour && (Engine._authoring > 0 || _asset)) ((MonoBehaviour)c)._authored = true;
            _components.Add(c);
            Engine.Refresh(this, false);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className)
        {
            return AddComponent(AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == className && typeof(Component).IsAssignableFrom(t)));
        }

        public Component GetComponent(Type type) { return _components.FirstOrDefault(type.IsInstanceOfType); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return _components.OfType<T>().ToArray(); }
        public Component GetComponent(string type) { return _components.FirstOrDefault(c => c.GetType().Name == type); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> result = new List<Component>();
            Collect(type, includeInactive, result);
            return result.ToArray();
        }

        private void Collect(Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !activeInHierarchy) return;
            result.AddRange(_components.Where(type.IsInstanceOfType));
            foreach (Transform child in _transform._children) child.gameObject.Collect(type, includeInactive, result);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // This stub delivers the message even when the object is inactive, whereas Unity sends
            // no messages to inactive objects.
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Engine.Alive().Where(g => g._transform.parent == null && g.name == parts[0]))
                {
                    Transform t = parts.Length == 1 ? root._transform : root._transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.Alive().FirstOrDefault(g => g.name == name);
        }

        /// <summary>
        /// An undefined tag gives null here, or an empty array from FindGameObjectsWithTag, unlike
        /// Unity, which throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return Engine.Alive().FirstOrDefault(g => g.tag == tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Alive().Where(g => g.tag == tag).ToArray(); }
    }
}
