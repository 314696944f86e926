// Stand-in for the Unity engine (UnityEngine.Mesh, MeshFilter): mesh data kept as set, with bounds and normals
// computed from it as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private List<int[]> _subMeshes = new List<int[]> { new int[0] };

        /// <summary>
        /// These arrays are plain fields, with no length check and no copy on read. Unity refuses
        /// normals, uv or colors whose length differs from vertexCount, and its getters hand back
        /// copies. Here, writing into normals[i] changes the mesh itself.
        /// </summary>
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Vector2[] uv2 = new Vector2[0];
        public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
        public Color[] colors = new Color[0];
        public Bounds bounds;

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = (Vector3[])value.Clone(); RecalculateBounds(); }
        }

        public int vertexCount { get { return _vertices.Length; } }

        public int subMeshCount
        {
            get { return _subMeshes.Count; }
            set { while (_subMeshes.Count < value) _subMeshes.Add(new int[0]); if (value < _subMeshes.Count) _subMeshes.RemoveRange(value, _subMeshes.Count - value); }
        }

        public int[] triangles
        {
            get { List<int> all = new List<int>(); foreach (int[] t in _subMeshes) all.AddRange(t); return all.ToArray(); }
            // No index is checked against vertexCount. Unity rejects a triangle list that points
            // past the vertices; here such indices are kept and fail later, in RecalculateNormals.
            set { _subMeshes = new List<int[]> { (int[])value.Clone() }; }
        }

        public int[] GetTriangles(int submesh) { return (int[])_subMeshes[submesh].Clone(); }

        public void Clear(bool keepVertexLayout = true)
        {
            _vertices = new Vector3[0];
            _subMeshes = new List<int[]> { new int[0] };
            normals = new Vector3[0];
            uv = new Vector2[0];
            uv2 = new Vector2[0];
            colors = new Color[0];
            bounds = new Bounds();
        }

        internal Mesh Copy()
        {
            Mesh m = (Mesh)MemberwiseClone();
            m.name = name + " Instance";
            m._subMeshes = new List<int[]>(_subMeshes);
            return m;
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(_vertices[0], Vector3.zero);
            foreach (Vector3 v in _vertices) b.Encapsulate(v);
            bounds = b;
        }

        // Area-weighted face normals summed per vertex.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[_vertices.Length];
            int[] t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 face = Vector3.Cross(_vertices[t[i + 1]] - _vertices[t[i]], _vertices[t[i + 2]] - _vertices[t[i]]);
                n[t[i]] += face; n[t[i + 1]] += face; n[t[i + 2]] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // As in Unity, reading mesh gives this filter its own copy of a shared mesh.
        public Mesh mesh
        {
            get
            {
                if (!_ownsMesh || sharedMesh == null)
                {
                    sharedMesh = sharedMesh != null ? sharedMesh.Copy() : new Mesh();
                    _ownsMesh = true;
                }
                return sharedMesh;
            }
            set { sharedMesh = value; _ownsMesh = true; }
        }

        private bool _ownsMesh;
    }
}
