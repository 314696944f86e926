// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset, ScriptableObject, AssetBundle): the art and
// data are not in the project, so a load answers a blank placeholder of the asked type (see Cloner.Placeholder),
// the same one for the same path and type; a text asset carries the text the host gave for its name (Engine.TextAssets).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (!_cache.TryGetValue(key, out asset) || asset == null)
            {
                string name = path.Substring(path.LastIndexOf('/') + 1), text;
                _cache[key] = asset = Cloner.Placeholder(systemTypeInstance, name, 0);
                if (asset is TextAsset && Engine.TextAssets.TryGetValue(name, out text)) ((TextAsset)asset)._text = text;
            }
            return asset;
        }

        public static Object[] FindObjectsOfTypeAll(Type type) { return new List<Object>(Engine.Find(type, true)).ToArray(); }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public class TextAsset : Object
    {
        // Unity's TextAsset answers its text from ToString; a placeholder's text is empty unless the host supplied it.
        internal string _text = "";
        public string text { get { return _text; } }
        public override string ToString() { return _text; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T o = (T)Activator.CreateInstance(typeof(T), true);
            Cloner.Fill(o, 0, false);
            return o;
        }
    }

    public class AssetBundle : Object
    {
        // The bundle file is not in the project: a bundle that answers placeholders stands for it.
        public static AssetBundle CreateFromFile(string path) { return new AssetBundle { name = Path.GetFileName(path) }; }
        public Object Load(string name) { return Resources.Load(name, typeof(Object)); }
        public Object Load(string name, Type type) { return Resources.Load(name, type); }
    }
}
