// Stand-in for the Unity engine's serializer (no such class in Unity): Instantiate's deep copy, and the blank
// placeholders that stand for art, prefabs and the scene references a serialized field would have held.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Cloner
    {
        private class Identity : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(new Identity());
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object asset = (Object)New(original.GetType());
                map[original] = asset;
                CopyFields(original, asset, map);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            Engine._suspend++;
            GameObject root;
            try
            {
                root = CloneTree(source, null, map);
                foreach (KeyValuePair<object, object> pair in map.ToArray())
                {
                    if (pair.Key is Behaviour) ((Behaviour)pair.Value)._enabled = ((Behaviour)pair.Key)._enabled;
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                }
            }
            finally { Engine._suspend--; }
            root.name = source.name + "(Clone)";
            root.transform.position = position ?? source.transform.position;
            root.transform.rotation = rotation ?? source.transform.rotation;
            Engine.Refresh(root);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer, _activeSelf = source._activeSelf };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (parent != null) { go.transform._parent = parent; parent._children.Add(go.transform); }
            foreach (Component c in source._components)
            {
                if (c is Transform) continue;
                Component copy = (Component)New(c.GetType());
                copy._go = go;
                if (c is MonoBehaviour) ((MonoBehaviour)copy)._authored = ((MonoBehaviour)c)._authored;
                go._components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform._children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        private static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);
        }

        // Engine types keep all their state; the game's types carry what Unity serializes (public or
        // [SerializeField] fields of serializable types); the rest keep the values their initializers give.
        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t.Namespace == "UnityEngine" || (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType)))
                        yield return f;
        }

        private static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Namespace == "UnityEngine" || typeof(Object).IsAssignableFrom(t)
                || (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly);
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType())) f.SetValue(target, Copy(f.GetValue(source), map));
        }

        // Objects inside the copied hierarchy are remapped to their copies, others are shared; collections and
        // serializable data are copied.
        private static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            Type t = value.GetType();
            object copy;
            if (map.TryGetValue(value, out copy)) return copy;
            if (t.IsValueType || value is string || value is Delegate || value is Object || value is Type) return value;
            if (value is Array)
            {
                Array a = (Array)value, n = (Array)a.Clone();
                map[value] = n;
                if (a.Rank == 1 && !t.GetElementType().IsValueType) for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && (value is IList || value is IDictionary))
            {
                copy = Activator.CreateInstance(t);
                map[value] = copy;
                if (value is IList) foreach (object x in (IList)value) ((IList)copy).Add(Copy(x, map));
                else foreach (DictionaryEntry e in (IDictionary)value) ((IDictionary)copy).Add(Copy(e.Key, map), Copy(e.Value, map));
                return copy;
            }
            if (t.Namespace != "UnityEngine" && !(t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)) return value;
            copy = New(t);
            map[value] = copy;
            CopyFields(value, copy, map);
            return copy;
        }

        // Gives null serialized fields what a scene or prefab would have held: "" for strings, empty arrays and
        // lists, new serializable data, and (when objects is set) a blank placeholder for engine objects.
        internal static void Fill(object target, int depth, bool objects)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null || f.DeclaringType.Namespace == "UnityEngine") continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType) value = Activator.CreateInstance(t);
                else if (typeof(Object).IsAssignableFrom(t)) { if (objects) value = Placeholder(t, f.Name, depth + 1); }
                else if (depth < 7 && !t.IsAbstract && !t.IsInterface) { value = New(t); Fill(value, depth + 1, objects); }
                if (value != null) f.SetValue(target, value);
            }
        }

        // A blank stand-in for an asset of the given type: a GameObject (or the component on one) that is not in
        // the scene, like a prefab, so nothing runs until the game instantiates it; or a blank engine asset. Its
        // scripts' own references are filled one level down, as code reads through them (bar.label.Text).
        internal static Object Placeholder(Type type, string name, int depth)
        {
            if (type.IsAbstract) type = type.Assembly.GetTypes().FirstOrDefault(t => type.IsAssignableFrom(t) && !t.IsAbstract);
            if (type == null) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name) { _asset = true };
                Engine._objects.Remove(go);  // an asset is not in the scene's list, so unused ones are collected
                if (type == typeof(GameObject)) return go;
                Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                foreach (MonoBehaviour mb in go._components.OfType<MonoBehaviour>()) Fill(mb, depth, depth < 2);
                return c;
            }
            Object asset = (Object)New(type);
            asset.name = name;
            if (asset is ScriptableObject) Fill(asset, depth, depth < 3);
            return asset;
        }
    }
}
