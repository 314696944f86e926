// Stand-in for the Unity engine (UnityEngine.Texture, Texture2D, RenderTexture and their enums, Graphics):
// nothing is drawn; textures keep their size, settings and pixels.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1 }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        public int width { get; protected internal set; }
        public int height { get; protected internal set; }
        public TextureWrapMode wrapMode;
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public sealed class Texture2D : Texture
    {
        private Color[] _pixels;
        public TextureFormat format { get; private set; }

        // Used for blank placeholder textures.
        private Texture2D() : this(1, 1) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.format = format;
            Reset(width, height);
        }

        private void Reset(int w, int h)
        {
            width = w;
            height = h;
            _pixels = new Color[w * h];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = color;
        }

        public Color[] GetPixels() { return (Color[])_pixels.Clone(); }

        public Color32[] GetPixels32() { return Array.ConvertAll(_pixels, c => (Color32)c); }

        /// <summary>
        /// An array of the wrong length is copied only as far as it fits, and the rest is dropped
        /// or left unchanged; Unity rejects such an array with an error.
        /// </summary>
        public void SetPixels(Color[] colors) { Array.Copy(colors, _pixels, Math.Min(colors.Length, _pixels.Length)); }

        public void Apply() { }

        // Takes the size from a PNG or JPEG header; the pixels are not decoded since nothing is drawn.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                Reset(BigEndian(data, 16, 4), BigEndian(data, 20, 4));
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    byte marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        Reset(BigEndian(data, i + 7, 2), BigEndian(data, i + 5, 2));
                        return true;
                    }
                    i += 2 + BigEndian(data, i + 2, 2);
                }
            }
            return false;
        }

        private static int BigEndian(byte[] d, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++) v = (v << 8) | d[at + i];
            return v;
        }
    }

    public sealed class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> _pool = new List<RenderTexture>();

        public int depth;
        public RenderTextureFormat format;

        // Used for blank placeholder render textures.
        private RenderTexture() : this(Screen.width, Screen.height, 24) { }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture GetTemporary(int width, int height)
        {
            // A pooled texture is matched on width and height alone, so one made with another
            // depth or format can come back. Unity's pool also matches on those.
            RenderTexture rt = _pool.Find(t => t != null && t.width == width && t.height == height);
            if (rt == null) return new RenderTexture(width, height, 0);
            _pool.Remove(rt);
            return rt;
        }

        /// <summary>
        /// Released textures stay in the pool until reused, where Unity frees ones left unused for
        /// a few frames.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) _pool.Add(temp); }

        public void DiscardContents() { }
    }

    public sealed class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { }
    }
}
