/*
 * Stores world-map enemy sprite data as a Unity asset: for each stage, and for barbarians, an
 * array of model types, each holding scales, a sprite centre and tiers of UV rectangles into a
 * shared atlas. Every lookup takes a barbarian flag that picks the barbarian array over the stage
 * array, found through GetArrayForStage. The lookup then indexes by enemy type and, for UV data,
 * by tier.
 */
using System;
using UnityEngine;

[Serializable]
public class TextureCategory
{
	[SerializeField] public string name;
	public Rect[] uvs;
	
	public TextureCategory(string name, Rect[] uvs)
	{
		this.name = name;
		this.uvs = uvs;
	}
}

public class WorldmapEnemiesData : ScriptableObject {
	private const int _modelTypeMax = 4;
	private const int _modelTierMax = 3;
	/// <summary>
	/// One array per stage, indexed by enemy type.
	/// </summary>
	public ModelType[] _castle ;
	public ModelType[] _darkness ;
	public ModelType[] _forest ;
	public ModelType[] _iceland ;
	public ModelType[] _mountain ;
	/// <summary>
	/// Used instead of any stage array whenever a lookup's barbarian flag is true, whatever stage
	/// is passed.
	/// </summary>
	public ModelType[] _barbarians;

	public Material _atlasMaterial;		// Defined material for worldmap enemies atlas
	public Material _alphaAtlasMaterial;		// Defined alpha material for worldmap enemies atlas

	[Serializable]
	public class ModelType
	{
		public string			_name = null ;
		public ModelTier[]	_tier = null ;
		public float			_scaleForSmallEnemy = 0.75f ;
		public float			_scaleForBigEnemy = 1.0f ;
		public Vector2			_spriteCenter = Vector2.zero;

		// properties ----------------------------------------------

		public string Name
		{
			get{ return _name ; }
			set{ _name = value ; }
		}

		public float ScaleForSmallEnemy
		{
			get{ return _scaleForSmallEnemy ; }
			set{ _scaleForSmallEnemy = value ; }
		}

		public float ScaleForBigEnemy
		{
			get{ return _scaleForBigEnemy ; }
			set{ _scaleForBigEnemy = value ; }
		}

		public Vector2 SpriteCenter
		{
			get{ return _spriteCenter ; }
			set{ _spriteCenter = value ; }
		}

		public ModelTier[] Tier
		{
			get{ return _tier ; }
			set{ _tier = value ; }
		}
	}

	[Serializable]
	public class ModelTier
	{
		public string			_name = null ;
		public Rect[]			_uvs = null ;

		// properties ----------------------------------------------

		public string Name
		{
			get{ return _name ; }
			set{ _name = value ; }
		}

		public Rect[] UVs
		{
			get{ return _uvs ; }
			set{ _uvs = value ; }
		}
	}

	/// <summary>
	/// Gets the atlas material.
	/// </summary>
	public Material AtlasMaterial
	{
		get{ return _atlasMaterial ; }
	}

	/// <summary>
	/// Gets the alpha atlas material.
	/// </summary>
	public Material AlphaAtlasMaterial
	{
		get{ return _alphaAtlasMaterial ; }
	}

	/// <summary>
	/// Get uv data from archive data.
	/// </summary>
	/// <param name="stage"></param>
	/// <param name="enemyType"></param>
	/// <param name="tier"></param>
	/// <param name="barbarian"></param>
	/// <returns></returns>
	public Rect[] GetUVs(Stage stage, int enemyType, int tier, bool barbarian )
	{
		// Callers receive the stored array itself, so changing its elements changes the data held
		// by the asset.
		if(barbarian){	
			return _barbarians[enemyType].Tier[tier].UVs;
		}else{
			return this.GetArrayForStage(stage)[enemyType].Tier[tier].UVs;
		}
	}

	public float GetAspect(Stage stage, int enemyType, int tier, bool barbarian)
	{
		if(barbarian){
			// The aspect is width over height of the first UV rectangle only, so a 64 by 32
			// rectangle gives 2.
			return this._barbarians[enemyType].Tier[tier].UVs[0].width/ this._barbarians[enemyType].Tier[tier].UVs[0].height;
		}else{
			return this.GetArrayForStage(stage)[enemyType].Tier[tier].UVs[0].width/ this.GetArrayForStage(stage)[enemyType].Tier[tier].UVs[0].height;
		}

	}
	
	public float GetScaleForSmallEnemy(Stage stage, int enemyType, bool barbarian)
	{
		// Scales and sprite centre belong to the model type and are the same for all of its tiers.
		if(barbarian){
			return this._barbarians[enemyType].ScaleForSmallEnemy;
		}else{
			return this.GetArrayForStage(stage)[enemyType].ScaleForSmallEnemy;
		}
	}
	
	public float GetScaleForBigEnemy(Stage stage, int enemyType, bool barbarian)
	{
		if(barbarian){
			return this._barbarians[enemyType].ScaleForBigEnemy;
		}else{
			return this.GetArrayForStage(stage)[enemyType].ScaleForBigEnemy;
		}
	}

	public Vector2 GetSpriteCenter(Stage stage, int enemyType, bool barbarian)
	{
		if(barbarian){
			return this._barbarians[enemyType].SpriteCenter;
		}else{
			return this.GetArrayForStage(stage)[enemyType].SpriteCenter;
		}
	}
			
	private ModelType[] GetArrayForStage(Stage stage)
	{
		// Any stage value without a case here returns null.
		switch (stage)
		{
		case Stage.Castle:
			return this._castle; 
		case Stage.Darkness:
			return this._darkness;
		case Stage.Forest:
			return this._forest;
		case Stage.IceLand:
			return this._iceland;
		case Stage.Mountain:
			return this._mountain; 
		}
		return null;
	}
}
