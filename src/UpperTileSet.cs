/*
 * Turns configured tile categories, each holding atlas rectangles and offsets, into quad meshes
 * for upper-layer tiles. Meshes are built on demand and cached by type and index. The first time a
 * type is requested, GetMesh records its tile count; it then wraps each requested index into that
 * count and builds each wrapped index only once. A type with no category gets a count of one, so
 * every index becomes 0; BuildMesh logs a warning and the cache stores null for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UpperTileData {
	public Rect uvs;
	public Vector2 offset;
	public bool alwaysBelow;
}

[Serializable]
public class UpperTileCategory {
	public UpperTile type;
	public List<UpperTileData> tiles = new List<UpperTileData>();
}

public class UpperTileSet : ScriptableObject {

	private const float widthInTiles = 16;
	private const float heightInTiles = 16;

	/// <summary>
	/// Two triangles over the vertices in order top-left, top-right, bottom-left, bottom-right.
	/// </summary>
	private static readonly int[] triangles = new int[] { 0, 1, 2, 2, 1, 3 };

	public Material material;
	public List<UpperTileCategory> categories;
	
	private Dictionary<UpperTile, int> categoriesSize = new Dictionary<UpperTile, int>();
	private Dictionary<UpperTile, Dictionary<int, Mesh>> cachedMeshes = new Dictionary<UpperTile, Dictionary<int, Mesh>>();

	private static Dictionary<UpperTile, Dictionary<int, UpperTileRenderInfo>> uvs;

	private Mesh BuildMesh(UpperTile type, int tileIndex) {
		UpperTileCategory tileCategory = categories.Find(c => c.type == type);
		if(tileCategory == null) {
			Debug.LogWarning("UpperTileSet does not contain render information for " + type);
			return null;
		}
		if(tileIndex >= tileCategory.tiles.Count) {
			Debug.LogWarning("UpperTileSet does not contain render information for " + type + " " + tileIndex);
			return null;
		}
		UpperTileData tileData = tileCategory.tiles[tileIndex];
		if(tileData == null) {
			Debug.LogWarning("UpperTileSet does not contain render information for " + type + " " + tileIndex);
			return null;
		}
		return BuildMesh(tileData);
	}

	private Mesh BuildMesh(UpperTileData tileData) {
		Mesh mesh = new Mesh();

		// The atlas rectangle is scaled by 16 and by the square root of 2; a rectangle 1/16 wide
		// gives a quad width of about 1.414.
		float width = 1.4142135f * tileData.uvs.width * 16f;
		float height = 1.4142135f * tileData.uvs.height * 16f;
		
		float x0 = (-0.5f + tileData.offset.x) * width;
		float x1 = ( 0.5f + tileData.offset.x) * width;
		// With a zero offset, x is centered on the pivot and y runs from 0 up to height, so the
		// pivot sits at the bottom edge; the offset shifts both in quad-size units.
		float y1 = (      1 - tileData.offset.y) * height;
		float y0 = (   -     tileData.offset.y) * height;
		// alwaysBelow moves the quad 10 units along z.
		float z = tileData.alwaysBelow ? 10 : 0;

		Vector3[] vertices = new Vector3[] { new Vector3(x0, y1, z), new Vector3(x1, y1, z),
											new Vector3(x0, y0, z), new Vector3(x1, y0, z) };

		Rect rect = tileData.uvs;
		// V is flipped as 1 - y, so the rectangle's yMin maps to the top vertices.
		Vector2[] uvs = new Vector2[] { new Vector2(rect.xMin, 1 - rect.yMin), new Vector2(rect.xMax, 1 - rect.yMin),
										new Vector2(rect.xMin, 1 - rect.yMax), new Vector2(rect.xMax, 1 - rect.yMax)};
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		mesh.RecalculateBounds();

		return mesh;
	}

	public Mesh GetMesh(UpperTile type, int tileIndex) {
		Dictionary<int, Mesh> typeCache;
		if(!cachedMeshes.TryGetValue(type, out typeCache)) {
			typeCache = new Dictionary<int, Mesh>();
			cachedMeshes[type] = typeCache;
			UpperTileCategory category = categories.Find(c => c.type == type);
			categoriesSize[type] = category == null ? 1 : categories.Find(c => c.type == type).tiles.Count;
		}
		// A category with 3 tiles turns index 7 into 1, so any hash-derived index picks an
		// existing tile.
		tileIndex = tileIndex % categoriesSize[type];
		Mesh mesh;
		if(!typeCache.TryGetValue(tileIndex, out mesh)) {
			mesh = BuildMesh(type, tileIndex);
			typeCache[tileIndex] = mesh;
		}
		return mesh;
	}
}
