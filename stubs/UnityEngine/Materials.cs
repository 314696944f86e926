// Stand-in for the Unity engine (UnityEngine.Material, Shader): nothing is drawn; a material keeps its shader
// and named properties. Shaders are art the project lacks: Shader.Find gives a blank shader of that name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();

        public static int globalMaximumLOD = int.MaxValue;

        /// <summary>
        /// Always true here, whatever the shader; Unity reports whether the shader can run on the
        /// current hardware.
        /// </summary>
        public bool isSupported { get { return true; } }

        /// <summary>
        /// Unity's Shader.Find gives null for a name it cannot find; this stub instead makes a
        /// blank shader for any new name and caches it, so later calls with that name get the same
        /// object.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!_found.TryGetValue(name, out s) || s == null)
            {
                s = new Shader();
                s.name = name;
                _found[name] = s;
            }
            return s;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = 2000;

        // Used for blank placeholder materials.
        private Material() { }

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            foreach (KeyValuePair<string, object> p in source._props) _props[p.Key] = p.Value;
        }

        private T Get<T>(string name, T otherwise)
        {
            object v;
            return _props.TryGetValue(name, out v) ? (T)v : otherwise;
        }

        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetColor(string propertyName, Color color) { _props[propertyName] = color; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetFloat(string propertyName, float value) { _props[propertyName] = value; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTexture(string propertyName, Texture texture) { _props[propertyName] = texture; }
        public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_ST.offset", Vector2.zero); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { _props[propertyName + "_ST.offset"] = offset; }
        public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "_ST.scale", Vector2.one); }
        public void SetTextureScale(string propertyName, Vector2 scale) { _props[propertyName + "_ST.scale"] = scale; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
    }
}
