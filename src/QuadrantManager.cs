using UnityEngine;

/// <summary>
/// Maps tile coordinates to 15x15 quadrants and drives the default quadrant, the loading cache and
/// the fogged matrix around the centre quadrant.
/// </summary>
public class QuadrantManager
{
	//Sort of square of n sides (2*matrixRadius+1)^2
	public const int matrixRadius = 1;
	/// <summary>
	/// Equals 2*matrixRadius+1 and must be kept in step with matrixRadius.
	/// </summary>
	public const int matrixSize = 3;

	//Square of n sides
	public const int quadrantRadius = 7;
	/// <summary>
	/// Equals 2*quadrantRadius+1 and must be kept in step with quadrantRadius.
	/// </summary>
	public const int quadrantSize = 15;

	public const float tileSize = 1f;
	/// <summary>
	/// The square root of 2, the diagonal of a unit tile.
	/// </summary>
	public const float upperTileSize = 1.4142135f;

	public const int lowerLayerSize = 16;


	public MapController mapController;

	//The default quadrant displayed when there's no completed quadrant rendering or
	//in the boundaries of the world map
	private RenderedDefaultQuadrant defaultQuadrant;

	//The sort of square in the middle which contains fog. It's bigger than
	//the centrer loaded quadrant because quadrants aren't completed but are loading
	//(we need to hide them with fog)
	private RenderedQuadrantMatrix quadrantMatrix;

	//The position of the camera is the center of two tiles. Alternates
	//between those tiles when the position is integer or non-integer.
	//We consider tiles as even-even based on an integer anchor (despite being 
	//displayed as uneven in this case)
	private IntVector2 centerQuadrantCoords;

	private CompleteQuadrantCache cache;

	public QuadrantManager(MapController mapController)
	{
		this.mapController = mapController;
		cache = new CompleteQuadrantCache(mapController);
		quadrantMatrix = new RenderedQuadrantMatrix(mapController, cache);
		defaultQuadrant = new RenderedDefaultQuadrant();

	}

	public CompleteQuadrantCache Cache
	{
		get { return cache; }
	}

	//Triggered when the camera position changes from previous value
	//Determines the relevant quadrant to be displayed as centers but no choices
	//are made here about default quadrant, invalid quadrant, etc
	public void UpdateCameraPosition(Vector2 tile)
	{
		centerQuadrantCoords = GetQuadrantContainingPoint(tile);
	}

	/// <summary>
	/// The default quadrant is updated first, then loading is triggered, then the matrix is
	/// updated, all around the same centre.
	/// </summary>
	public void UpdateVisibleQuadrants()
	{
		defaultQuadrant.UpdateVisibleQuadrants(centerQuadrantCoords);
		cache.TriggerQuadrantLoading(centerQuadrantCoords);
		quadrantMatrix.UpdateVisibleQuadrants(centerQuadrantCoords);
	}

	/// <summary>
	/// Floor division keeps negative tiles correct: x = -1 falls in quadrant -1 and x = 16 in
	/// quadrant 1.
	/// </summary>
	public static IntVector2 GetQuadrantContainingPoint(Vector2 tile)
	{
		int latQuadr = Mathf.FloorToInt(tile.x / quadrantSize);
		int lonQuadr = Mathf.FloorToInt(tile.y / quadrantSize);
		return new IntVector2(latQuadr, lonQuadr);
	}

	public static IntVector2 GetQuadrantContainingPoint(IntVector2 tile)
	{
		// The float cast matters because integer division would truncate -1/15 to 0 instead of
		// flooring it to -1.
		int latQuadr = Mathf.FloorToInt(tile.x / (float)quadrantSize);
		int lonQuadr = Mathf.FloorToInt(tile.y / (float)quadrantSize);
		return new IntVector2(latQuadr, lonQuadr);
	}

	/// <summary>
	/// Resetting the retrieval time makes the quadrant look stale. The quadrant must already be
	/// loaded, or the dictionary lookup throws.
	/// </summary>
	public void RefreshLightQuadrant(IntVector2 tile)
	{
		cache.LoadedLightQuadrants[GetQuadrantContainingPoint(tile)].retrievalTime = 0;
	}

	/// <summary>
	/// As with RefreshLightQuadrant, the quadrant containing the tile must already be loaded.
	/// </summary>
	public void UpdateQuests(IntVector2 tile)
	{
			cache.LoadedLightQuadrants[GetQuadrantContainingPoint(tile)]
				.UpdateQuests();
	}
	public void RemoveQuestById(UpperTileInfoQuest quest)
	{
		cache.LoadedLightQuadrants[GetQuadrantContainingPoint(quest.Position)]
			.RemoveQuestById(quest.Id);
	}
}
