// Stand-in for the Unity engine (UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, TrailRenderer,
// ParticleSystemRenderer): nothing is drawn; a renderer keeps its materials, and answers bounds and isVisible
// from its mesh, its transform and the scene's cameras.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        private bool _ownsMaterials;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new Material[] { value }; _ownsMaterials = false; }
        }

        // As in Unity, reading material(s) gives this renderer its own copies; art the project lacks is a blank material.
        public Material[] materials
        {
            get
            {
                if (!_ownsMaterials)
                {
                    Material[] own = new Material[sharedMaterials.Length];
                    for (int i = 0; i < own.Length; i++) own[i] = sharedMaterials[i] != null ? new Material(sharedMaterials[i]) : null;
                    sharedMaterials = own;
                    _ownsMaterials = true;
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value; _ownsMaterials = true; }
        }

        public Material material
        {
            get
            {
                if (sharedMaterials.Length == 0 || sharedMaterials[0] == null) { sharedMaterials = new Material[] { new Material((Shader)null) }; _ownsMaterials = true; }
                return materials[0];
            }
            set { sharedMaterials = new Material[] { value }; _ownsMaterials = true; }
        }

        protected virtual Bounds LocalBounds
        {
            get { MeshFilter f = GetComponent<MeshFilter>(); return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(); }
        }

        // The world box around the local bounds' corners.
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                Bounds world = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 e = local.extents;
                    world.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                }
                return world;
            }
        }

        // Seen by a scene camera when the centre of its bounds falls in the camera's view.
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                Vector3 c = bounds.center;
                foreach (Camera cam in Camera.allCameras)
                {
                    if ((cam.cullingMask & (1 << gameObject.layer)) == 0) continue;
                    Vector3 v = cam.WorldToViewportPoint(c);
                    if (v.z >= cam.nearClipPlane && v.z <= cam.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) return true;
                }
                return false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public bool updateWhenOffscreen;

        protected override Bounds LocalBounds { get { return sharedMesh != null ? sharedMesh.bounds : new Bounds(); } }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public float startWidth = 1f;
        public float endWidth = 1f;
    }

    public class ParticleSystemRenderer : Renderer { }
}
