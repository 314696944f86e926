/*
 * Scene-level bank of prefabs and lookup tables for the world map, filled in through serialized
 * fields. Instance returns the component stored in Awake or, failing that, finds the object named
 * MapPrefabBank. The sprite lookups search their serialized arrays by type or mode with
 * Array.Find, instantiate the first match and return null when nothing matches. Battle log
 * characters are static sprites at low graphics quality and animated characters otherwise.
 */
using System;
using UnityEngine;

public class MapPrefabBank : MonoBehaviour 
{
	/// <summary>
	/// Sprite pair for each character type: GetHeroSprite takes index 0 when dead and 1 when alive,
	/// and the dead mercenary fallback takes index 0.
	/// </summary>
	[Serializable]
	public class HeroSprites
	{
		public CharType type;
        public GameObject[] sprites;
	}

	[Serializable]
	public class MercenarySprites
	{
		public CharType type;
		public GameObject sprite;
	}
    [Serializable]
    public class PetSprites
    {
        public PetType type;
        public GameObject sprite;
    }
    
    [Serializable]
    public class GameModeSprites
    {
		public IngameMode mode;
		public GameObject sprite;
	}
	
	/// <summary>
	/// Weather-specific material named by a path inside the loaded asset bundle.
	/// </summary>
	[Serializable]
	public class MapMaterial
	{
		public Weather weather;
		public string materialPath;
		
		/// <summary>
		/// Loads the material on every call. An empty path, a failed load or an object that is not
		/// a Material all give null.
		/// </summary>
		public Material GetMaterial()
		{
			Material ret = null;
			if(string.IsNullOrEmpty(materialPath) == false)
			{
				object obj = AssetBundleManager.Instance.LoadedBundle.Load(materialPath);
				if(obj != null)
				{
					ret = obj as Material;
				}
			}
			return ret;
		}
	}

	public CastleInfoLabel  			castleInfoLabel;
    public QuestInfoLabel  			questInfoLabel;

	public CastleMapPopup				castleMapPopup;
    public QuestMapPopup				questMapPopup;
    
    public PlayerGroupInMap             playerGroup;
    
    public Material 					lowerTilesetMaterial;
    public UpperTileSet                 upperTileset;
    
    public MapMaterial[]				upperTilesetMaterials;

    public WorldmapEnemiesData   enemySpritesheetMapping;
    
    public HeroSprites[]				heroSprites;
    public MercenarySprites[]			mercenarySprites;
    public PetSprites[]		 			petSprites;
    
    public GameModeSprites[]            gameModeSprites;
    
    public WorldMapHeroBar				heroBar;
    
    public BombardAnimation             bombardAnimation;

    public BattleLogPopup               battleLogPopup;
    public BattleLogCell                battleLogCell;

    public RankingPopup         rankingPopup;
    public RankingCell          rankingCell;
    public RankingIconsPrefabBank   rankingIconsPrefabBank;

	public BookmarksPopup bookmarksPopup;

    public NoGuildPopupController noGuildPopupController;
    public GuildPopupController guildPopupController;

	public InformationPopup 			informationPopupPrefab;

	public GameObject 					castleUpperLayerObj;
	public GameObject 					questUpperLayerObj;
	public GameObject 					scenarioUpperLayerObj;

    public GameObject   enemySpriteObj;
    public GameObject   enemyShadowObj;    
    
	public GameObject[] 				castleAuraEffects; 
	public GameObject[] 				castleDestroyedAuraEffects; 
	public GameObject 					regionalAuraEffect;
	public GameObject 					regionalDestroyedAuraEffect;
	
	public FeedbackLabel                feedbackPrefab;

    public BattleLogAnimatedChar   		battleLogAnimatedCharPrefab;
    
    public MissionCompleteNotification      missionCompletePrefab;

	public ThemedSeasonPopup themedSeasonPopupPrefab;

	private static MapPrefabBank instance = null;
	/// <summary>
	/// Looks the object up by name when Awake has not stored it yet. OnDestroy clears the cached
	/// reference.
	/// </summary>
	public static MapPrefabBank Instance
	{
		get 
		{
			if(instance == null)
			{
				instance = GameObject.Find("MapPrefabBank").GetComponent<MapPrefabBank>();
			}
			return instance;
		}
	}
	
	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}
	
	/// <summary>
	/// Tries the entry for the given weather first. If there is none, or its material does not
	/// load, it falls back to the entry for Weather.None.
	/// </summary>
	public Material GetUpperTilesetMaterial(Weather weather)
	{
		MapMaterial match = Array.Find(upperTilesetMaterials, delegate(MapMaterial obj)
		                               {
											return obj.weather == weather;
										});
        Material ret = (match != null) ? match.GetMaterial() : null;
        if(ret == null)
        {
            MapMaterial nomatch = Array.Find(upperTilesetMaterials, delegate (MapMaterial obj)
                {
                    return obj.weather == Weather.None;
                });
            ret = nomatch.GetMaterial();
        }

        return ret;
	}

	/// <summary>
	/// Returns a new instance that the caller owns.
	/// </summary>
	public GameObject GetHeroSprite(CharType type, bool dead)
	{
        //search
        HeroSprites match = Array.Find(heroSprites, delegate(HeroSprites obj)
                                   {
                                        return obj.type == type;
                                   });
        //validate
        if(match != null)
        {
            //instantiate
            int idx = (dead == true) ? 0 : 1;
            return Instantiate(match.sprites[idx]) as GameObject;
        }
        
        //not found
        return null;
	}

	/// <summary>
	/// Live mercenaries use their own sprite table. Dead ones fall back to the hero table's dead
	/// sprite at index 0, matched by the same CharType.
	/// </summary>
	public GameObject GetMercenarySprite(CharType type, bool dead)
	{
		// the mercenary sprite is shown only if the mercenary is alive
		if (!dead)
		{
			//search
			MercenarySprites match = Array.Find(mercenarySprites, delegate(MercenarySprites obj)
                                   {
					                    return obj.type == type;
				                    });
			//validate
			if(match != null)
			{
				//instantiate
				return Instantiate(match.sprite) as GameObject;
			}
			
			//not found
			return null;
		}

		//if the mercenary is dead we use the hero's sprite
		//search
		HeroSprites match2 = Array.Find(heroSprites, delegate(HeroSprites obj)
		                               {
			return obj.type == type;
		});
		//validate
		if(match2 != null)
		{
			//instantiate
			int idx = 0;
			return Instantiate(match2.sprites[idx]) as GameObject;
		}
		
		//not found
		return null;

	}

	/// <summary>
	/// Gets the pet icon from IconBankManager. Above low quality it adds a FlyingPet component,
	/// with one parameter set for flying pets and another for the rest.
	/// </summary>
	public GameObject GetPetSprite(PetType type)
	{
		//instantiate
        GameObject spikyicon = IconBankManager.Instance.GetPetSpriteIcon(type);
        
        if(GfxQualitySettings.Quality != GfxQualitySettings.GfxQuality.Low)
        {
            FlyingPet flyingpet = spikyicon.AddComponent<FlyingPet>();
            
            if(type.IsFlying())
            {
                flyingpet.Init(0.025f, 0.025f, 0.25f);
            }
            else 
            {
                flyingpet.Init(0.005f, 0, 2);
            }
        }
        return spikyicon;
	}
	
	public GameObject GetGameModeSprite(IngameMode mode)
	{
		//search
		GameModeSprites match = Array.Find(gameModeSprites, delegate(GameModeSprites obj)
		                               {
			return obj.mode == mode;
		});
		
		//validate
		if(match != null)
		{
			//instantiate
			return Instantiate(match.sprite) as GameObject;
		}
		
		//not found
		return null;
	}
    
    /// <summary>
    /// At low quality this returns the static hero sprite. Otherwise a live character is animated
    /// with weapon, armor and helm tiers taken from the first three tier indexes, each 0 when
    /// missing, e.g. [3,1] gives weapon 3, armor 1, helm 0. A dead character uses tier -2 for all
    /// three slots.
    /// </summary>
    public GameObject CreateBattleLogChar(SchemaAttackers.CharactersInfo info)
    {
        #region LOW QUALITY LOGIC
        
        if(GfxQualitySettings.Quality == GfxQualitySettings.GfxQuality.Low)
        {
            return GetHeroSprite(info.charType, info.dead);
        }
        
        #endregion
        #region QUALITY LOGIC
        
        //battle log character
        if(!info.dead)
        {
            //get the tiers
            int weaponTier = 0;
            int armorTier = 0;
            int helmTier = 0;
            if(info.tierIndexes != null)
            {
                if(info.tierIndexes.Length >= 1) weaponTier = info.tierIndexes[0];
                if(info.tierIndexes.Length >= 2) armorTier = info.tierIndexes[1];
                if(info.tierIndexes.Length >= 3) helmTier = info.tierIndexes[2];
            }
            
            return CreateBattleLogAnimatedChar(info.charType, weaponTier, armorTier, helmTier);
        }
        else 
        {
            //dead
            return CreateBattleLogAnimatedChar(info.charType, -2);
        }
        
        #endregion
    }
    
    /// <summary>
    /// At low quality this returns the static mercenary sprite. Live mercenaries with no tier
    /// indexes, or from Expeditions, get tier -3 on every slot; the others read their tiers as
    /// CreateBattleLogChar does. Dead ones use -2.
    /// </summary>
    public GameObject CreateBattleLogMercenaryChar(SchemaAttackers.CharactersInfo info)
    {
        #region LOW QUALITY LOGIC
        
        if(GfxQualitySettings.Quality == GfxQualitySettings.GfxQuality.Low)
        {
            return GetMercenarySprite(info.charType, info.dead);
        }

        #endregion
        #region QUALITY LOGIC
        
        if(!info.dead)
        {
            //mercenaries dont have any combat tiers
            if(info.tierIndexes == null || info.tierIndexes.Length == 0 || info.source == SchemaAttackers.CharactersInfo.Source.Expeditions)
            {
                return CreateBattleLogAnimatedChar(info.charType, -3); 
            }
            
            //get the tiers
            int weaponTier = 0;
            int armorTier = 0;
            int helmTier = 0;
            if(info.tierIndexes != null)
            {
                if(info.tierIndexes.Length >= 1) weaponTier = info.tierIndexes[0];
                if(info.tierIndexes.Length >= 2) armorTier = info.tierIndexes[1];
                if(info.tierIndexes.Length >= 3) helmTier = info.tierIndexes[2];
            }
            
            return CreateBattleLogAnimatedChar(info.charType, weaponTier, armorTier, helmTier); 
        }
        else 
        {
            //dead mercenaries use their hero sprites inside these container
            return CreateBattleLogAnimatedChar(info.charType, -2);
        }
        
        #endregion
    }
    
    /// <summary>
    /// Applies one tier value to weapon, armor and helm alike.
    /// </summary>
    private GameObject CreateBattleLogAnimatedChar(CharType charType, int tier)
    {
        return CreateBattleLogAnimatedChar(charType, tier, tier, tier); 
    }
    /// <summary>
    /// Instantiates the animated character prefab, initialises it with the tiers and returns its
    /// GameObject.
    /// </summary>
    private GameObject CreateBattleLogAnimatedChar(CharType charType, int weaponTier, int armorTier, int helmTier)
    {
        //instantiate
        BattleLogAnimatedChar obj = Instantiate(battleLogAnimatedCharPrefab) as BattleLogAnimatedChar;
        obj.Init(charType, weaponTier, armorTier, helmTier);
        return obj.gameObject;
    }
}
