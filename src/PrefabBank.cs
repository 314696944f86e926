/*
 * Holds one scene-wide PrefabBank that hands out prefabs, particle effects and sounds to gameplay
 * code. Per-stage and per-mode sub-banks register themselves through the Set methods when they
 * wake, and the Get methods read whichever sub-bank was set last. The remaining prefabs are
 * assigned directly as public fields. Instance returns the component stored in Awake, or looks it
 * up by object name when asked before that Awake has run. OnDestroy clears it so that a later
 * lookup can find a new one.
 */
using UnityEngine;

public class PrefabBank : MonoBehaviour
{
	private static PrefabBank instance;

	private PrefabBankStage prefabBankStage;
	private PrefabBankWeather prefabBankWeather;
	private PrefabBankBackground prefabBankBackground;
	
	[HideInInspector]
	public PrefabBankModeHomeCastle prefabBankModeHomeCastle;
	[HideInInspector]
	public PrefabBankModePVPCastle prefabBankModePVPCastle;
	[HideInInspector]
	public PrefabBankModeCombatTutorial prefabBankModeCombatTutorial;

	public LifeBar lifeBar;
	public XpBar xpBar;

	public IngameInterface battleHUD;
	public SkillButton skillButton;
	public SkillReadyFeedback skillReadyFeedback;
	
	// Skill
	public Mesh plane;
	public GameObject skillEffect;
	
	public GameObject silverDrop;
	public GameObject stoneDrop;
	
	public PrefabByElement wizardChain;

	public GameObject resultScreen;
	
	public PrefabBankBuffsParticles buffsParticles;
	public PrefabBankWeaponParticles weaponParticles;
	public PrefabBankParticles particles;
	
	public RotateTeamFeedback rotateTeamFeedback;
	
	public FeedbackLabel feedbackPrefab;

	public GameObject criticalIcon;
	
	public GameObject _purchaseFeedback;

	public GameObject endQuestNetProblemFeedback;

	public SkillButtonMapping[] skillMappings;
	public GameObject trainHeroUpgradeInfo;

	public PrefabBankSound prefabBankSound;
	
	public static PrefabBank Instance
	{
		get {
			// Covers callers whose Awake runs before this component's own, such as sub-banks
			// registering themselves. It stays null if no object named PrefabBank exists.
			if (instance == null)
			{
				GameObject go = GameObject.Find("PrefabBank");
				if(go != null)
				{
					instance = go.GetComponent<PrefabBank>();
				}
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
	
	public GameObject GetLevelPrefab(Stage stage)
	{
		// Returns the prefab of the background sub-bank registered most recently through
		// SetBackgroundBank.
		return prefabBankBackground.background;
	}
	
	public GameObject GetWeatherPrefab()
	{
		// Null until a weather sub-bank has registered through SetWeatherBank.
		if (prefabBankWeather != null)
		{
			return prefabBankWeather.weatherLayers;
		}
		
		return null;
	}
	
	public GameObject GetScreenEffectsPrefab()
	{
		if (prefabBankWeather != null)
		{
			return prefabBankWeather.screenEffectsPrefab;
		}
		
		return null;
	}
	
	public GameObject GetEnemyPrefab(EnemyCharType enemyType)
	{
		// Delegates to the enemy sub-bank registered through SetEnemiesBank.
		return prefabBankStage.GetEnemyPrefab(enemyType);
	}
	
	public void SetBackgroundBank(PrefabBankBackground prefabBankBackground)
	{
		// Each setter overwrites the previous sub-bank, so the last one to wake wins.
		this.prefabBankBackground = prefabBankBackground;
	}

	public void SetWeatherBank(PrefabBankWeather prefabBankWeather)
	{
		this.prefabBankWeather = prefabBankWeather;
	}

	public void SetEnemiesBank(PrefabBankStage prefabBankStage)
	{
		this.prefabBankStage = prefabBankStage;
	}

	public void SetModeHomeCastleBank(PrefabBankModeHomeCastle pbmhc)
	{
		prefabBankModeHomeCastle = pbmhc;
	}
	
	public void SetModePVPCastleBank(PrefabBankModePVPCastle pbmpc)
	{
		prefabBankModePVPCastle = pbmpc;		
	}

	public void SetModeTutorialCombat(PrefabBankModeCombatTutorial pbmct)
	{
		this.prefabBankModeCombatTutorial = pbmct;		
	}

	public VisualEffect GetWeaponParticleEffectByStyle(WeaponParticleEffectStyle style, CharType charType)
	{
		WeaponParticleEffectStyleMapping chooseMapping = weaponParticles.GetMappingByStyle(style);
				
		// Only Melee gets the sword prefab, and every other CharType gets prefabOther.
		if(charType != CharType.Melee)
		{
			return chooseMapping.prefabOther;
		}
		else
		{
			return chooseMapping.prefabSword;
		}
	}
	
	public VisualEffect GetImpactParticleEffectByStyle(WeaponParticleEffectStyle style)
	{
		WeaponParticleEffectStyleMapping chooseMapping = weaponParticles.GetMappingByStyle(style);
				
		return chooseMapping.prefabImpact;
	}

	public VisualEffect GetRangedImpactParticleEffectByStyle(WeaponParticleEffectStyle style)
	{
		WeaponParticleEffectStyleMapping chooseMapping = weaponParticles.GetMappingByStyle(style);		
		return chooseMapping.prefabRangedImpact;
	}

	public AudioClip GetResourceSpentSound(Currency currency)
	{
		return prefabBankSound.GetResourceSpentSound(currency);
	}

	public void ShowPurchaseFeedback(Vector3 position)
	{
		GameObject go = Instantiate(_purchaseFeedback) as GameObject;
		
		// The clone is placed 2 units along negative z from the given point and is destroyed 4
		// seconds after spawning.
		go.transform.position = position + Vector3.back * 2; 
		Destroy(go, 4.0f);
	}

	public void PlayRevealedItemSFX(LootBag loot)
	{
		prefabBankSound.PlayRevealedItemSFX(loot);
	}

	public PackedSprite GetSkillButtonPrefab(SkillId id)
	{
		// Linear scan where the first mapping with a matching id wins, and null is returned when
		// none matches.
		foreach(SkillButtonMapping iter in this.skillMappings)
		{
			if(iter.id == id)
			{
				return iter.iconPrefab;
			}
		}
		
		return null;
	}
}
