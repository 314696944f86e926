using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the quadrants of the matrix around the centre one as their data arrives: the ground of
/// each complete quadrant, then the objects over it, scenery and the castles and quests of its
/// light data. The objects are drawn again whenever the light data is refreshed. A quest is drawn as its
/// group of enemies, whose frames run on as long as it is drawn.
/// </summary>
public class RenderedQuadrantMatrix
{
	private class RenderedQuadrant
	{
		public GameObject holder;
		public List<GameObject> objects = new List<GameObject>();
		public List<EnemySpriteControllerInMap> enemies = new List<EnemySpriteControllerInMap>();
		public long lightRetrievalTime = -1;
	}

	/// <summary>
	/// The enemies' sprite sheets hold eight frames, played at this many a second.
	/// </summary>
	private const float enemyFramesPerSecond = 8f;

	private MapController _mapController;
	private CompleteQuadrantCache _cache;
	private Dictionary<IntVector2, RenderedQuadrant> _rendered = new Dictionary<IntVector2, RenderedQuadrant>();

	public RenderedQuadrantMatrix(MapController mapController, CompleteQuadrantCache cache)
	{
		_mapController = mapController;
		_cache = cache;
	}

	public void UpdateVisibleQuadrants(IntVector2 centerQuadrantCoords)
	{
		foreach (IntVector2 coords in new List<IntVector2>(_rendered.Keys))
		{
			if (Mathf.Abs(coords.x - centerQuadrantCoords.x) > QuadrantManager.matrixRadius || Mathf.Abs(coords.y - centerQuadrantCoords.y) > QuadrantManager.matrixRadius)
			{
				FreeObjects(_rendered[coords]);
				Object.Destroy(_rendered[coords].holder);
				_rendered.Remove(coords);
			}
		}

		for (int y = -QuadrantManager.matrixRadius; y <= QuadrantManager.matrixRadius; y++)
		{
			for (int x = -QuadrantManager.matrixRadius; x <= QuadrantManager.matrixRadius; x++)
			{
				UpdateQuadrant(new IntVector2(centerQuadrantCoords.x + x, centerQuadrantCoords.y + y));
			}
		}

		int frame = (int)(Time.time * enemyFramesPerSecond) % 8;
		foreach (RenderedQuadrant rendered in _rendered.Values)
		{
			foreach (EnemySpriteControllerInMap enemy in rendered.enemies)
				enemy.UpdateFrame(frame, false);
		}
	}

	/// <summary>
	/// The holder sits on the quadrant's first core tile, turned so that its local plane is the map.
	/// </summary>
	private void UpdateQuadrant(IntVector2 coords)
	{
		RenderedQuadrant rendered;
		CompleteQuadrant complete;
		if (!_rendered.TryGetValue(coords, out rendered))
		{
			if (!_cache.TryGetCompleteQuadrant(coords, out complete))
				return;

			rendered = new RenderedQuadrant();
			rendered.holder = new GameObject("Quadrant " + coords.x + "," + coords.y);
			rendered.holder.transform.parent = _mapController.transform;
			rendered.holder.transform.position = new Vector3(coords.x * QuadrantManager.quadrantSize, 0f, -coords.y * QuadrantManager.quadrantSize);
			rendered.holder.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

			MapQuadrantLowerLayer lowerLayer = new GameObject("LowerLayer").AddComponent<MapQuadrantLowerLayer>();
			lowerLayer.transform.parent = rendered.holder.transform;
			lowerLayer.transform.localPosition = Vector3.zero;
			lowerLayer.transform.localRotation = Quaternion.identity;
			lowerLayer.Init(complete.CoreWidth, complete.CoreHeight);
			lowerLayer.DrawQuadrant(complete);

			_rendered[coords] = rendered;
			DrawObjects(coords, rendered, complete, null);
		}

		LightQuadrant light;
		if (_cache.TryGetLightQuadrant(coords, out light) && light.retrievalTime != rendered.lightRetrievalTime && _cache.TryGetCompleteQuadrant(coords, out complete))
		{
			rendered.lightRetrievalTime = light.retrievalTime;
			DrawObjects(coords, rendered, complete, light);
		}
	}

	/// <summary>
	/// A castle or quest of the light data takes the place of any scenery on its tile.
	/// </summary>
	private void DrawObjects(IntVector2 coords, RenderedQuadrant rendered, CompleteQuadrant complete, LightQuadrant light)
	{
		FreeObjects(rendered);

		for (int y = 0; y < complete.CoreHeight; y++)
		{
			for (int x = 0; x < complete.CoreWidth; x++)
			{
				CompleteTile.Contents contents = light != null ? light.GetContentsAtTile(x, y) : null;
				if (contents == null)
					contents = complete.GetContentsAtTile(x, y);
				if (contents == null)
					continue;

				GameObject go = ObjectPool.instance.Create(GetPrefab(contents.contentsType));
				go.transform.parent = rendered.holder.transform;
				IntVector2 worldPosition = new IntVector2(coords.x * QuadrantManager.quadrantSize + x, coords.y * QuadrantManager.quadrantSize + y);
				UpperLayerObject upperLayerObject = go.GetComponent<UpperLayerObject>();
				upperLayerObject.Setup(contents, new IntVector2(x, y), worldPosition);
				if (contents.info != null)
					contents.info.renderObject = upperLayerObject;
				if (contents.info is UpperTileInfoQuest)
					DrawEnemyGroup(rendered, go.transform, (UpperTileInfoQuest)contents.info);
				rendered.objects.Add(go);
			}
		}
	}

	/// <summary>
	/// One to three enemies of the quest's stage side by side on its tile: a boss quest's boss, a barbarian
	/// quest's barbarian, else as many and as strong as the quest's level gives. The enemies' controllers stand
	/// at the origin turned as the tile is, so their offset carries the tile's place.
	/// </summary>
	private static void DrawEnemyGroup(RenderedQuadrant rendered, Transform tile, UpperTileInfoQuest quest)
	{
		EnemyGroupInMapSpecification group;
		if (quest.Mode == IngameMode.Boss)
			group = EnemyGroupInMapSpecification.GenerateBoss();
		else if (quest.Mode == IngameMode.Barbarian)
			group = EnemyGroupInMapSpecification.GenerateBarbarian(quest.Level);
		else
			group = EnemyGroupInMapSpecification.Generate(quest.Level);

		Vector3 tileOffset = Quaternion.Inverse(tile.rotation) * tile.position;
		for (int i = 0; i < group.NumberOfEnemies; i++)
		{
			EnemySpriteControllerInMap enemy = new GameObject("Enemy " + i).AddComponent<EnemySpriteControllerInMap>();
			enemy.Init(tile, quest.Stage, group.GetEnemySpecs(i), tileOffset + Vector3.right * 0.3f * (i - (group.NumberOfEnemies - 1) / 2f));
			rendered.enemies.Add(enemy);
		}
	}

	private static GameObject GetPrefab(UpperTile upperTile)
	{
		switch (upperTile)
		{
		case UpperTile.Castle:
		case UpperTile.CastleDestroyed:
		case UpperTile.SpecialCastle:
		case UpperTile.SpecialCastleDestroyed:
		case UpperTile.RegionalCastle:
		case UpperTile.RegionalCastleDestroyed:
			return MapPrefabBank.Instance.castleUpperLayerObj;
		case UpperTile.Quest:
			return MapPrefabBank.Instance.questUpperLayerObj;
		default:
			return MapPrefabBank.Instance.scenarioUpperLayerObj;
		}
	}

	/// <summary>
	/// Objects go back to the pool, and the tile infos stop pointing at them; the enemies are destroyed.
	/// </summary>
	private static void FreeObjects(RenderedQuadrant rendered)
	{
		foreach (EnemySpriteControllerInMap enemy in rendered.enemies)
			Object.Destroy(enemy.gameObject);
		rendered.enemies.Clear();

		foreach (GameObject go in rendered.objects)
		{
			UpperLayerObject upperLayerObject = go.GetComponent<UpperLayerObject>();
			if (upperLayerObject.Contents.info != null && upperLayerObject.Contents.info.renderObject == upperLayerObject)
				upperLayerObject.Contents.info.renderObject = null;
			go.transform.parent = ObjectPool.instance.transform;
			go.SetActiveRecursively(false);
		}
		rendered.objects.Clear();
	}
}
