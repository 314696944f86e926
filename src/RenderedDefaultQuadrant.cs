using UnityEngine;

/// <summary>
/// Plain darkness ground under the matrix of drawn quadrants, one per quadrant around the centre;
/// it shows where no complete quadrant is drawn, such as past the edges of the world map.
/// </summary>
public class RenderedDefaultQuadrant
{
	private DefaultQuadrant[] _quadrants;

	public RenderedDefaultQuadrant()
	{
		_quadrants = new DefaultQuadrant[QuadrantManager.matrixSize * QuadrantManager.matrixSize];
		for (int i = 0; i < _quadrants.Length; i++)
		{
			_quadrants[i] = CreateQuadrant();
			_quadrants[i].Init("DefaultQuadrant" + i);
		}
	}

	public void UpdateVisibleQuadrants(IntVector2 centerQuadrantCoords)
	{
		int i = 0;
		for (int y = -QuadrantManager.matrixRadius; y <= QuadrantManager.matrixRadius; y++)
		{
			for (int x = -QuadrantManager.matrixRadius; x <= QuadrantManager.matrixRadius; x++)
			{
				_quadrants[i++].UpdateCoords(new IntVector2(centerQuadrantCoords.x + x, centerQuadrantCoords.y + y));
			}
		}
	}

	/// <summary>
	/// A flat quadrant-sized square centred on its object, textured with the inner darkness tile.
	/// </summary>
	private static DefaultQuadrant CreateQuadrant()
	{
		GameObject go = new GameObject("DefaultQuadrant");
		float half = QuadrantManager.quadrantSize * 0.5f;
		Vector3[] vertices = new Vector3[] { new Vector3(-half, 0, half), new Vector3(half, 0, half), new Vector3(-half, 0, -half), new Vector3(half, 0, -half) };
		AutoTiledTile tile = new AutoTiledTile();
		tile.region = MapRegion.Darkness;
		tile.code = 15;
		MeshUtil.CreateMeshFilter(go, vertices, LowerTileSet.GetUVsForTile(tile, 0), new int[] { 0, 1, 2, 2, 1, 3 });
		MeshUtil.CreateMeshRenderer(go, MapPrefabBank.Instance.lowerTilesetMaterial);
		return go.AddComponent<DefaultQuadrant>();
	}
}
