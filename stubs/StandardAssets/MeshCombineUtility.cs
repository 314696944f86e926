// Stand-in for Unity's standard-asset script MeshCombineUtility: combines the given sub-meshes, each moved by
// its own matrix, into one mesh.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;

		public int subMeshIndex;

		public Matrix4x4 transform;
	}

	/// <summary>
	/// generateStrips is ignored and no tangents, colors or second UV set are copied, unlike the
	/// standard asset, which can build strips and copies these.
	/// </summary>
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<Vector3> normals = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh == null)
			{
				continue;
			}
			int offset = vertices.Count;
			Vector3[] meshNormals = combine.mesh.normals;
			Vector2[] meshUv = combine.mesh.uv;
			Vector3[] meshVertices = combine.mesh.vertices;
			for (int i = 0; i < meshVertices.Length; i++)
			{
				vertices.Add(combine.transform.MultiplyPoint(meshVertices[i]));
				normals.Add(i < meshNormals.Length ? combine.transform.MultiplyVector(meshNormals[i]).normalized : Vector3.zero);
				uv.Add(i < meshUv.Length ? meshUv[i] : Vector2.zero);
			}
			foreach (int index in combine.mesh.GetTriangles(combine.subMeshIndex))
			{
				triangles.Add(index + offset);
			}
		}
		Mesh result = new Mesh();
		result.name = "Combined Mesh";
		result.vertices = vertices.ToArray();
		result.normals = normals.ToArray();
		result.uv = uv.ToArray();
		result.triangles = triangles.ToArray();
		return result;
	}
}
