/*
 * Shows a castle on the map, picking its mesh and aura kind from the castle's honor ranking or
 * regional champion status. In Update it creates or frees a pooled info label and a pooled aura,
 * depending on whether the map controller reports the castle within each range. SetupMeshFilter
 * must run before SetupEffects, which reads the aura kind and index it sets. Disabling the object
 * frees both.
 */
using UnityEngine;

public class CastleUpperLayerObject : StaticUpperLayerObject {
	private enum CastleAuraType { Special, SpecialDestroyed, Regional, RegionalDestroyed, None };
	
	private const float AURA_EFFECT_RANGE_SQR = 200;
	private const float LABEL_RANGE_SQR = 50;
	
	private CastleInfoLabel _infoLabel;
	/// <summary>
	/// Collider center as first added. Each SetupCollider call offsets from it, so repeated calls
	/// don't shift the box further.
	/// </summary>
	private Vector3 _colliderCenter;
	private BoxCollider _boxCollider;
	private GameObject _aura;
	
	private CastleAuraType _auraType;
	private int	_auraEffectIndex;
	
	/// <summary>
	/// Set when creation is requested, even if no label or aura ends up existing, so Update calls
	/// each Setup once per entry into range rather than every frame.
	/// </summary>
	protected bool _labelCreated;
	protected bool _auraCreated;
	
	public CastleInfoLabel InfoLabel { get { return _infoLabel; } }
		
	void OnDisable()
	{
		FreeCastleLabel();
		FreeEffects();
	}
	
	protected override void SetupCollider()
	{
		if(_boxCollider == null)
		{
			_boxCollider = gameObject.AddComponent<BoxCollider>();
			_colliderCenter = _boxCollider.center;
		}
		
		_boxCollider.size = new Vector3(1.555635f, 1.9798989f, 0);
		_boxCollider.center = _colliderCenter + new Vector3(0, -0.28284273f, 0);
	}
	
	protected override void SetupTitle(IntVector2 pos)
	{
		UpperTileInfoCastle infoCastle = _contents.info as UpperTileInfoCastle;
		name = "Castle " + infoCastle.Name + " Lv" + infoCastle.Level + " @ " + pos;		
	}
	
	protected override void SetupMeshFilter()
	{
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		
		if(meshFilter == null)
			meshFilter = gameObject.AddComponent<MeshFilter>();
		
		UpperTileInfoCastle infoCastle = _contents.info as UpperTileInfoCastle;
		RankingTitles title = CachePVP.GetTitleForHonor(infoCastle.HonorPoints);
		
		// Reset on every call so a castle that loses its rank or champion status stops getting an
		// aura.
		_auraType = CastleAuraType.None;
		
		// Ranked titles other than Invalid and General take precedence over regional champion status.
		if((title != RankingTitles.Invalid) && (title != RankingTitles.General))
		{
			// The same range index picks the mesh variant and, in SetupEffects, the entry in the
			// aura effect arrays.
			int rangeIndex = CachePVP.GetRangeForHonor(infoCastle.HonorPoints);
			
			// An EnemyHiveEntrance gets the intact castle. Any other content type gets the
			// destroyed variant.
			if(_contents.contentsType == MapContentType.EnemyHiveEntrance)
			{
				meshFilter.mesh = MapPrefabBank.Instance.upperTileset.GetMesh(UpperTile.SpecialCastle, rangeIndex);
				
				_auraType = CastleAuraType.Special;
				_auraEffectIndex = rangeIndex;
			}
			else
			{
				meshFilter.mesh = MapPrefabBank.Instance.upperTileset.GetMesh(UpperTile.SpecialCastleDestroyed, rangeIndex);
				
				_auraType = CastleAuraType.SpecialDestroyed;
				_auraEffectIndex = rangeIndex;
			}
		}
		else if(CachePVP.IsRegionalChampion(infoCastle))
		{
			if(_contents.contentsType == MapContentType.EnemyHiveEntrance)
			{
				meshFilter.mesh = MapPrefabBank.Instance.upperTileset.GetMesh(UpperTile.RegionalCastle, 0);
				_auraType = CastleAuraType.Regional;
			}
			else
			{
				meshFilter.mesh = MapPrefabBank.Instance.upperTileset.GetMesh(UpperTile.RegionalCastleDestroyed, 0);
				_auraType = CastleAuraType.RegionalDestroyed;
			}
		}
		else
		{
			meshFilter.mesh = MapPrefabBank.Instance.upperTileset.GetMesh(_contents.contentsType, _contents.tileIndex);
		}
	}
	
	protected void SetupCastleLabel()
	{
		_labelCreated = true;
		
		if(_infoLabel == null)
		{		
			_infoLabel = ObjectPool.instance.Create(MapPrefabBank.Instance.castleInfoLabel.gameObject).GetComponent<CastleInfoLabel>();
		}
		
		_infoLabel.Init(gameObject, _contents.info as UpperTileInfoCastle);
	}
	
	protected void SetupEffects()
	{
		_auraCreated = true;
		
		// At low quality no aura is made, yet _auraCreated stays true. With aura kind None the
		// prefab stays null and nothing is made either.
		if(GfxQualitySettings.Quality != GfxQualitySettings.GfxQuality.Low)
		{
			GameObject auraPrefab = null;
			
			switch(_auraType)
			{
			case CastleAuraType.Special:			auraPrefab = MapPrefabBank.Instance.castleAuraEffects[_auraEffectIndex];			break;
			case CastleAuraType.SpecialDestroyed:	auraPrefab = MapPrefabBank.Instance.castleDestroyedAuraEffects[_auraEffectIndex];	break;
			case CastleAuraType.Regional:			auraPrefab = MapPrefabBank.Instance.regionalAuraEffect;								break;
			case CastleAuraType.RegionalDestroyed:	auraPrefab = MapPrefabBank.Instance.regionalDestroyedAuraEffect;					break;
			}

			// A new aura is taken from the pool only when there is none or it is no longer
			// parented to this castle. Otherwise the current one is kept.
			if(_aura == null || _aura.transform.parent != transform)
			{
				if(auraPrefab != null)
				{
					_aura = ObjectPool.instance.Create(auraPrefab, Vector3.zero);

					Transform auraTransform = _aura.transform;
					// Parent first, then reset local position, rotation and scale so the aura sits
					// at the castle's origin whatever the pooled object held.
					auraTransform.parent = transform;
					auraTransform.localPosition = Vector3.zero;
					auraTransform.localRotation = Quaternion.identity;
					auraTransform.localScale = Vector3.one;
				}
			}
		}
	}

	private void Update()
	{
		if(MapController.Instance.IsInsideRange(WorldPosition.ToVector2(), LABEL_RANGE_SQR))
		{
			if(!_labelCreated)
				SetupCastleLabel();
		}
		else
		{
			if(_labelCreated)
				FreeCastleLabel();	
		}
		
		if(MapController.Instance.IsInsideRange(WorldPosition.ToVector2(), AURA_EFFECT_RANGE_SQR))
		{
			if(!_auraCreated)
				SetupEffects();	
		}
		else
		{
			if(_auraCreated)
				FreeEffects();
		}		
	}
	
	private void FreeEffects()
	{
		_auraCreated = false;
		
		// The flag clears even when the pool is gone, and in that case the aura reference is kept
		// rather than returned.
		if(_aura != null && ObjectPool.instance != null)
		{
			_aura.transform.parent = ObjectPool.instance.transform;
			_aura.SetActiveRecursively(false);
			_aura = null;
		}
	}
	
	private void FreeCastleLabel()
	{
		_labelCreated = false;
		
		if(_infoLabel != null && ObjectPool.instance != null)
		{
			_infoLabel.transform.parent = ObjectPool.instance.transform;
			_infoLabel.gameObject.SetActiveRecursively(false);
			_infoLabel = null;
		}
	}
}
