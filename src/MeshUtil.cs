/*
 * Builds and recolors procedural meshes on GameObjects. The creation helpers make sure a
 * MeshFilter exists, refill its shared mesh or a fresh one with vertices and triangles, then add
 * UVs, supplied normals or recalculated normals, along with bounds. The renderer helpers make sure
 * a MeshRenderer exists and give it a material. Each Tint overload writes one color to every
 * vertex, fanning out from a GameObject to its filters, from an array of filters to single
 * filters, or from meshes directly.
 */
using UnityEngine;

public static class MeshUtil
{
	/// <summary>
	/// Creates a mesh filter.
	/// </summary>
	/// <param name='gameObject'>
	/// Game object.
	/// </param>
	/// <param name='vertices'>
	/// Vertices.
	/// </param>
	/// <param name='uvs'>
	/// Uvs.
	/// </param>
	/// <param name='triangles'>
	/// Triangles.
	/// </param>
	/// <returns>
	/// Reference to the mesh.
	/// </returns>
	public static Mesh CreateMeshFilter (GameObject gameObject, Vector3[] vertices, Vector2[] uvs, int[] triangles)
	{
        // UVs are set after the geometry, so the uvs array must have one entry per vertex.
        Mesh mesh = CreateMeshFilterWithoutUVs(gameObject, vertices, triangles);

        mesh.uv = uvs;

		return mesh;
	}

    public static Mesh CreateMeshFilter(GameObject gameObject, Vector3[] vertices, Vector2[] uvs, int[] triangles, Vector3[] normals)
    {
        Mesh mesh = CreateMeshFilterWithoutUVs(gameObject, vertices, triangles, normals);

        mesh.uv = uvs;

        return mesh;
    }

    /// <summary>
    /// Reuses the filter's existing shared mesh instead of allocating a new one, so repeated calls
    /// rebuild the geometry in place.
    /// </summary>
    public static Mesh CreateMeshFilterWithoutUVs(GameObject gameObject, Vector3[] vertices, int[] triangles, bool calculateNormals = false)
    {
        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
        if (meshFilter == null)
        {
            meshFilter = gameObject.AddComponent<MeshFilter>();
        }

        Mesh mesh = meshFilter.sharedMesh;

        if (mesh == null)
        {
            mesh = new Mesh();
        }
        else
        {
            // Clearing first drops the old triangles, so new vertex arrays of a different length
            // are not checked against stale indices.
            mesh.Clear(false);
        }
		
        // Vertices are set before triangles because Unity checks triangle indices against the
        // current vertex count.
        mesh.vertices = vertices;
        mesh.triangles = triangles;
		mesh.RecalculateBounds ();
        if (calculateNormals == true)
        {
            mesh.RecalculateNormals();
        }
		
        // The mesh is assigned as sharedMesh, so any other filter sharing this mesh also sees the
        // new geometry.
        meshFilter.sharedMesh = mesh;

        return mesh;
    }

    public static Mesh CreateMeshFilterWithoutUVs(GameObject gameObject, Vector3[] vertices, int[] triangles, Vector3[] normals)
    {
        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
        if (meshFilter == null)
        {
            meshFilter = gameObject.AddComponent<MeshFilter>();
        }

        Mesh mesh = meshFilter.sharedMesh;

        if (mesh == null)
        {
            mesh = new Mesh();
        }
        else
        {
            mesh.Clear(false);
        }

        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.normals = normals;
        mesh.RecalculateBounds();

        meshFilter.sharedMesh = mesh;

        return mesh;
    }

	public static void CreateMeshRenderer (GameObject gameObject, Texture2D texture, string shaderName)
	{
		MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
		if (meshRenderer == null)
		{
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		
		// Each call creates a new Material from the shader found by name, so repeated calls do not
		// share one material.
		meshRenderer.material = new Material(Shader.Find(shaderName));
		meshRenderer.material.mainTexture = texture;
	}

    public static void CreateMeshRenderer(GameObject gameObject, Material material)
    {
        MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
        if (meshRenderer == null)
        {
            meshRenderer = gameObject.AddComponent<MeshRenderer>();
        }

        meshRenderer.material = material;
    }

    public static void Tint(GameObject gameObject, Color tint)
    {
        MeshFilter[] meshFilters = gameObject.GetComponents<MeshFilter>();
        Tint(meshFilters, tint);
    }

    public static void Tint(MeshFilter[] mesheFilters, Color tint)
    {
        foreach (MeshFilter meshFilter in mesheFilters)
        {
            Tint(meshFilter, tint);
        }
    }
    /// <summary>
    /// Reading meshFilter.mesh gives this filter its own instance of the mesh, so the tint does not
    /// spread to other users of the shared mesh.
    /// </summary>
    public static void Tint(MeshFilter meshFilter, Color tint)
    {
        // Gives every vertex the same color; the result only shows with a shader that reads vertex
        // colors.
        Color[] colors = new Color[meshFilter.mesh.vertexCount];
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = tint;
        }
        meshFilter.mesh.colors = colors;
    }

    public static void Tint(Mesh[] mesh, Color tint)
    {
        foreach (Mesh m in mesh)
        {
            Tint(m, tint);
        }
    }

    /// <summary>
    /// Writes directly into the given mesh, so every filter that uses this mesh shows the tint.
    /// </summary>
    public static void Tint(Mesh mesh, Color tint)
    {
        Color[] colors = new Color[mesh.vertexCount];
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = tint;
        }
        mesh.colors = colors;
    }
}
