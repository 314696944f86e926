// Stand-in for the Unity engine (UnityEngine.Camera, CameraClearFlags, TransparencySortMode): a camera that
// renders nothing but keeps its settings and converts between world, viewport and screen space from its
// transform and projection, as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public enum TransparencySortMode { Default, Perspective, Orthographic }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
        public RenderTexture targetTexture;
        public bool useOcclusionCulling = true;
        public TransparencySortMode transparencySortMode;
        private Rect _rect = new Rect(0f, 0f, 1f, 1f);
        private float _aspect = -1f;

        public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
        public float far { get { return farClipPlane; } set { farClipPlane = value; } }

        // Takes the other camera's settings and its place, as Unity does.
        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
            orthographic = other.orthographic; orthographicSize = other.orthographicSize; depth = other.depth;
            cullingMask = other.cullingMask; clearFlags = other.clearFlags; backgroundColor = other.backgroundColor;
            targetTexture = other.targetTexture; useOcclusionCulling = other.useOcclusionCulling;
            transparencySortMode = other.transparencySortMode; _rect = other._rect; _aspect = other._aspect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }

        public Rect rect { get { return _rect; } set { _rect = value; } }

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                float x0 = Mathf.Clamp01(_rect.xMin), y0 = Mathf.Clamp01(_rect.yMin), x1 = Mathf.Clamp01(_rect.xMax), y1 = Mathf.Clamp01(_rect.yMax);
                return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
            }
        }

        public float aspect
        {
            get { if (_aspect > 0f) return _aspect; Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
            set { _aspect = value; }
        }

        /// <summary>
        /// Draws nothing in this stub, where Unity renders the camera's view at once into its
        /// target texture or the screen.
        /// </summary>
        public void Render() { }

        // Enabled cameras on active objects, by depth.
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled) list.Add(c);
                }
                list.Sort((a, b) => a.depth.CompareTo(b.depth));
                return list.ToArray();
            }
        }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                    if (c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        // View space as in Unity: camera at the origin looking down -z, scale ignored.
        private Vector3 WorldToView(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(v.x, v.y, -v.z);
        }

        private Vector3 ViewToWorld(Vector3 v)
        {
            return transform.position + transform.rotation * new Vector3(v.x, v.y, -v.z);
        }

        // Half the size of the view at distance 1 (perspective) or at any distance (orthographic).
        private Vector2 HalfExtent(float distance)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = WorldToView(position);
            float dist = -v.z;
            Vector2 half = HalfExtent(dist);
            return new Vector3((v.x / half.x + 1f) * 0.5f, (v.y / half.y + 1f) * 0.5f, dist);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtent(position.z);
            return ViewToWorld(new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, -position.z));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        // Starts on the near plane, as in Unity.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, dir);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }
}
