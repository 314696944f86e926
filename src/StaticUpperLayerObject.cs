using UnityEngine;

/// <summary>
/// Upper layer object that never moves: its mesh comes from the upper tile set, and only objects
/// carrying tile info (castles, quests) get a collider to be clicked.
/// </summary>
public class StaticUpperLayerObject : UpperLayerObject
{
	public override void Setup(CompleteTile.Contents contents, IntVector2 position, IntVector2 worldPosition)
	{
		base.Setup(contents, position, worldPosition);

		SetupTitle(worldPosition);
		SetupMeshFilter();
		MeshUtil.CreateMeshRenderer(gameObject, MapPrefabBank.Instance.upperTileset.material);
		SetupCollider();
	}

	protected virtual void SetupCollider()
	{
		if (_contents.info != null && gameObject.GetComponent<BoxCollider>() == null)
		{
			gameObject.AddComponent<BoxCollider>();
		}
	}

	protected virtual void SetupTitle(IntVector2 pos)
	{
		name = _contents.contentsType + " @ " + pos;
	}

	protected virtual void SetupMeshFilter()
	{
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		if (meshFilter == null)
			meshFilter = gameObject.AddComponent<MeshFilter>();

		meshFilter.mesh = MapPrefabBank.Instance.upperTileset.GetMesh(_contents.contentsType, _contents.tileIndex);
	}
}
