// Stand-in for the Unity engine (UnityEngine.Object): base of engine objects; a destroyed object compares equal
// to null; Instantiate, Destroy and the Find functions work on the stand-in's scene (see Engine).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool _destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && this == null; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a._destroyed, bn = (object)b == null || b._destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, position, rotation);
        }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child's root object is kept here. Unity honours DontDestroyOnLoad only for root
            // objects and components on them.
            if (go != null) go.transform.root.gameObject._keep = true;
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        // The array has the asked element type, so callers may cast it (FindObjectsOfType(typeof(T)) as T[]).
        public static Object[] FindObjectsOfType(Type type)
        {
            Object[] found = Engine.Find(type, false).ToArray();
            Object[] typed = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return typed;
        }
        public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
    }
}
