/*
 * Works out which additive Unity scenes a battle or castle visit needs, and loads them. The static
 * helpers map heroes, pets, barbarian enemies, stages, weather and game modes to scene names.
 * GetAdditiveScenes combines those into one list with no duplicates, and skips character and pet
 * scenes that PrefabBankChar already reports as loaded. An instance instead collects requests
 * through its Add methods. LoadCharsAndWait then reports the request count to PrefabBankChar,
 * starts every additive load and yields each frame until the bank says its assets are ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class AdditiveSceneLoader
{	
	/// <summary>
	/// Pending scene names. Being a set, repeated requests (for example two heroes of the same
	/// type) are kept once, so the count passed to PrefabBankChar is the number of distinct scenes.
	/// </summary>
	HashSet<string> additiveScenesRequested;

	public AdditiveSceneLoader()
	{
		additiveScenesRequested = new HashSet<string>();
		// Clears the bank's loading counters, so a loader should be created before its requests
		// are added and loaded.
		PrefabBankChar.Instance.ResetLoadingValues();
	}
	
	public void AddNames(string[] names)
	{
		Add(names);
	}
	
	public void AddCharType(CharType charType)
	{
		// Scenes already in the bank are skipped, and NotPlayerType has no scene of its own.
		if (!PrefabBankChar.Instance.IsLoaded(charType) && charType != CharType.NotPlayerType)
			Add (GetAdditiveLevelForPlayerChar(charType));
	}

	public void AddCharType(CharType[] charType)
	{
		foreach(CharType type in charType)
		{
			if (!PrefabBankChar.Instance.IsLoaded(type) && type != CharType.NotPlayerType)
				Add (GetAdditiveLevelForPlayerChar(type));
		}
	}

	public void AddMode(IngameMode mode)
	{
		foreach (string scene in GetAdditiveLevelForMode(mode))
		{
			Add(scene);
		}
	}
	public void AddPet(PetType petType, int form)
	{		
		if (!PrefabBankChar.Instance.IsLoaded(petType))
			Add(GetAdditiveLevelForPet(petType, form));
	}
	
	public void AddPrincess()
	{
		Add(GetAdditiveLevelForPrincess());
	}
	
	public void AddHerald()
	{
		Add(GetAdditiveLevelForHerald());
	}
	
	public void AddEscort()
	{
		Add(GetAdditiveLevelForEscort());
	}

	
	/// <summary>
	/// Unknown keys make the lookup helpers log an error and return null, so a null entry can reach
	/// the set through these Add methods.
	/// </summary>
	void Add(string scene)
	{
		additiveScenesRequested.Add(scene);
	}
	
	void Add(string[] scenes)
	{
		foreach (string s in scenes)
		{
			additiveScenesRequested.Add(s);
		}
	}

	void Load()
	{
		// The bank is told how many loads to expect before any of them start, so AreAssetsReady
		// can compare finished loads against this total.
		PrefabBankChar.Instance.NotifyLoadingsTriggered(additiveScenesRequested.Count);
		foreach (string scene in additiveScenesRequested)
		{
			Application.LoadLevelAdditive(scene);
		}
	} 

	/// <summary>
	/// A coroutine: run it with StartCoroutine or yield it from another coroutine. It returns only
	/// once the bank reports all assets ready, and checks once per frame.
	/// </summary>
	public IEnumerator LoadCharsAndWait()
	{
		Load();
		while (!PrefabBankChar.Instance.AreAssetsReady())
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// Builds the scene list in this order: base heroes not yet loaded, the team's heroes and pet,
	/// stage and weather scenes, mode-specific extras, and finally the tutorial scene, which is
	/// always added. A team's mercenary is counted only when a descriptor is given and its mode is
	/// not HomeCastle. With a null descriptor, only hero scenes and the tutorial are returned.
	/// </summary>
	public static string[] GetAdditiveScenes(TeamInformation teamInfo, string sceneName, IngameModeDescriptor imd = null)
	{
		HashSet<string> interscene = new HashSet<string>();
		
		foreach (CharType ct in CharTypeUtil.baseHeroes)
		{
			if (!PrefabBankChar.Instance.IsLoaded(ct))
				interscene.Add(GetAdditiveLevelForPlayerChar(ct));
		}
		
		if (teamInfo != null)
		{
			bool isMercenary = (imd != null) && (imd.mode != IngameMode.HomeCastle);
			interscene.UnionWith(GetHeroesScenes(teamInfo, isMercenary));
		}
			
		if (imd != null)
		{
			// GetStageScenes also appends the mode scenes, so HomeCastle, PVPCastle and
			// TutorialBattle get their mode scene here.
			interscene.UnionWith(GetStageScenes(imd));;
			
			if (imd.mode == IngameMode.Barbarian)
				interscene.UnionWith(GetBarbariansPrefabs(imd));

			if (imd.mode == IngameMode.PVP || imd.mode == IngameMode.PVPCastle)
				interscene.UnionWith(GetPVPHeroes(imd));
			else if (imd.mode == IngameMode.TutorialBattle)
			{
				// The combat tutorial loads the Castle background and enemies even when the
				// descriptor's stage is a different one.
				interscene.Add(GetAdditiveLevelForStage(Stage.Castle));
				interscene.Add(GetAdditiveLevelForEnemies(Stage.Castle));
			}
				
			if (imd.mode == IngameMode.Carry)
				interscene.Add(GetAdditiveLevelForPrincess());
			
			if (imd.mode == IngameMode.Escort)
				interscene.Add(GetAdditiveLevelForEscort());
			
			if (imd.mode == IngameMode.HomeCastle)
				interscene.Add(GetAdditiveLevelForHerald());
			
			if (imd.mode == IngameMode.HomeCastle && CacheBuilders.GetAvailableBuildersCount() > 0)
			{
				// The builder scenes are only needed when at least one builder is available.
				interscene.UnionWith(GetAdditiveLevelForBuilder());
			}
		}
		interscene.Add(GetAdditiveTutorial());
		
		return interscene.ToArray();
	}
	
	
	/// <summary>
	/// Returns only the tutorial scene.
	/// </summary>
	public static string[] GetTutorialAdditiveScenes(string sceneName)
	{
		List<string> interscene = new List<string>();
		
		interscene.Add(GetAdditiveTutorial());
		
		return interscene.ToArray();
	}
	
	/// <summary>
	/// Weather.None maps to the distortion effect, which is what GetStageScenes uses when no stage
	/// is loaded.
	/// </summary>
	static string GetAdditiveLevelForWeather(Weather weather = Weather.None)
	{
		switch (weather)
		{
			case Weather.Night : return "AdditiveSceneNightEffect";
			case Weather.Fall : return "AdditiveSceneFallEffect";
			case Weather.Rain : return "AdditiveSceneRainEffect";
			case Weather.ForestFall : return "AdditiveSceneForestFallEffect";
			case Weather.MountainSunny : return "AdditiveSceneMountainSunnyEffect";
			case Weather.MountainNight : return "AdditiveSceneMountainNightEffect";
			case Weather.StarlessNight : return "AdditiveSceneStarlessNightEffect";
			case Weather.EventDruidic : return "AdditiveSceneEventDruidic";
			case Weather.EventFire : return "AdditiveSceneEventFire";
			case Weather.EventAir : return "AdditiveSceneEventAir";
			case Weather.EventElectric : return "AdditiveSceneEventLightning";
			case Weather.EventIce : return "AdditiveSceneEventIce";
			case Weather.None : return "AdditiveSceneDistortionEffect";
		}
		Debug.LogError("GetAdditiveLevelForEvent " + weather);
		return null;
	}
	/// <summary>
	/// Only the five event weathers have a totem scene; any other value logs an error and returns
	/// null.
	/// </summary>
	static string GetAdditiveLevelForEvent(Weather weather = Weather.None)
	{
		switch (weather)
		{
			case Weather.EventDruidic : return "AdditiveSceneEventTotemDruidic";
			case Weather.EventFire : return "AdditiveSceneEventTotemFire";
			case Weather.EventAir : return "AdditiveSceneEventTotemAir";
			case Weather.EventElectric : return "AdditiveSceneEventTotemLightning";
			case Weather.EventIce : return "AdditiveSceneEventTotemIce";
		}
		Debug.LogError("GetAdditiveLevelForEvent " + weather);
		return null;
	}
	
	static string GetAdditiveLevelForStage(Stage stage)
	{
        switch (stage)
		{
			case global::Stage.Castle:				return "AdditiveBackgroundCastle";
			case global::Stage.Darkness:			return "AdditiveBackgroundDarkness";
			case global::Stage.DarknessSub:			return "AdditiveBackgroundDarknessSub";
			case global::Stage.Forest:				return "AdditiveBackgroundForest";
			case global::Stage.ForestSub:			return "AdditiveBackgroundForestSub";
			case global::Stage.IceLand:				return "AdditiveBackgroundIceLand";
			case global::Stage.IceLandSub:			return "AdditiveBackgroundIceLandSub";
			case global::Stage.Mountain:			return "AdditiveBackgroundMountain";
			case global::Stage.MountainSub:			return "AdditiveBackgroundMountainSub";
		}
		Debug.LogError("GetAdditiveLevelForStage " + stage);
		return null;
	}
	
	/// <summary>
	/// Each sub-stage shares its enemy scene with its main stage. For example, DarknessSub gives
	/// the background "AdditiveBackgroundDarknessSub" but the enemies "AdditiveStageDarkness".
	/// </summary>
	static string GetAdditiveLevelForEnemies(Stage stage)
	{
		switch (stage)
		{
			case global::Stage.Castle:				return "AdditiveStageCastle";
			case global::Stage.Darkness:
			case global::Stage.DarknessSub:			return "AdditiveStageDarkness";
			case global::Stage.Forest:				
			case global::Stage.ForestSub:			return "AdditiveStageForest";
			case global::Stage.IceLand:
			case global::Stage.IceLandSub:			return "AdditiveStageIceLand";
			case global::Stage.Mountain:			
			case global::Stage.MountainSub:			return "AdditiveStageMountain";
		}
		Debug.LogError("GetAdditiveLevelForEnemies " + stage);
		return null;
	}
	
	public static string GetAdditiveLevelForPlayerChar(CharType type)
	{
		switch (type)
		{
			case CharType.Archer:		return "AdditiveCharArcher";
			case CharType.Cannoneer:	return "AdditiveCharCannoneer";
			case CharType.Escorted:		return "AdditiveCharEscorted";
			case CharType.Healer:		return "AdditiveCharHealer";
			case CharType.Melee:		return "AdditiveCharMelee";
			case CharType.Mounted:		return "AdditiveCharMounted";
			case CharType.Pikeman:		return "AdditiveCharPikeman";
			case CharType.Summon:		return "AdditiveCharSummon";
			case CharType.Summoner:		return "AdditiveCharSummoner";
			case CharType.Wizard:		return "AdditiveCharWizard";
		}
		Debug.LogError("GetAdditiveLevelForPlayerChar " + type);
		return null;
	}
	public static string GetAdditiveLevelForBarbarian(EnemyCharType type)
	{
		switch (type)
		{
			case EnemyCharType.BarbarianArcher:		return "AdditiveCharBarbarianArcher";
			case EnemyCharType.BarbarianCannoneer:	return "AdditiveCharBarbarianCannoneer";
			case EnemyCharType.BarbarianHealer:		return "AdditiveCharBarbarianHealer";
			case EnemyCharType.BarbarianMelee:		return "AdditiveCharBarbarianMelee";
			case EnemyCharType.BarbarianMounted:	return "AdditiveCharBarbarianMounted";
			case EnemyCharType.BarbarianPikeman:	return "AdditiveCharBarbarianPikeman";
			case EnemyCharType.BarbarianSummoner:	return "AdditiveCharBarbarianSummoner";
			case EnemyCharType.BarbarianWizard:		return "AdditiveCharBarbarianWizard";
		}
		Debug.LogError("GetAdditiveLevelForPlayerChar " + type);
		return null;
	}
		
	/// <summary>
	/// The five elemental pets take the form number as a suffix, so Fiery with form 2 gives
	/// "AdditivePetFire2". The other pets ignore the form.
	/// </summary>
	public static string GetAdditiveLevelForPet(PetType type, int form)
	{
		switch (type)
		{
			case PetType.Food:		    return "AdditivePetFood";
			case PetType.Armor:		    return "AdditivePetArmor";
			case PetType.Critical:		return "AdditivePetCrit";
			case PetType.Damage:		return "AdditivePetDmg";
			case PetType.Silver:		return "AdditivePetGold";
			case PetType.Hp:		    return "AdditivePetHP";
			case PetType.Experience:	return "AdditivePetXP";
			case PetType.Barbarian:	    return "AdditivePetBarbarian";
			case PetType.Poisony:		return "AdditivePetDruidic" + form;
			case PetType.Fiery:		    return "AdditivePetFire" + form;
			case PetType.Icy:		    return "AdditivePetIce" + form;
			case PetType.Stony:		    return "AdditivePetAir" + form;
			case PetType.Shocky:		return "AdditivePetElectric" + form;
		}
		Debug.LogError("GetAdditiveLevelForPet " + type);
		return null;
	}
	
	static string GetAdditiveLevelForPrincess()
	{
		return "AdditivePrincess";
	}				
	
	static string GetAdditiveLevelForHerald()
	{
		return "AdditiveHerald";
	}
	static string GetAdditiveLevelForEscort()
	{
		return "AdditiveEscort";
	}
	
	/// <summary>
	/// "AdditiveBuilderLincoln" is always included. "AdditiveBuilderAbraham" is added only at High
	/// graphics quality or above.
	/// </summary>
	static List<string> GetAdditiveLevelForBuilder()
	{
		var interscenes = new List<string>();
		interscenes.Add("AdditiveBuilderLincoln");
        if(GfxQualitySettings.Quality  >= GfxQualitySettings.GfxQuality.High)
		  interscenes.Add("AdditiveBuilderAbraham");
		return interscenes;
	}
	
	/// <summary>
	/// AddMode and GetStageScenes iterate the result directly, so modes with no extra scene return
	/// an empty array.
	/// </summary>
	static string[] GetAdditiveLevelForMode(IngameMode mode)
	{
		switch (mode)
		{
			case IngameMode.HomeCastle : return new string[] {"AdditiveModeHomeCastle"};	
			case IngameMode.PVPCastle  : return new string[] {"AdditiveModePVPCastle"};	
			case IngameMode.TutorialBattle  : return new string[] {"AdditiveModeCombatTutorial"};	
		}
		return new string[0]; // Notes: return null ne marche pas tout le temps
	}
		
	static string GetAdditiveTutorial()
	{
		return "AdditiveTutorial";
	}
	
	/// <summary>
	/// With a null team, falls back to the cached team information. Scene names are copied in order
	/// and duplicates are dropped, for example when two slots hold the same hero type.
	/// </summary>
	static List<string> GetHeroesScenes(TeamInformation teamInfo, bool mercenary = false)
	{
		if(teamInfo == null)
			teamInfo = CacheTeamInfo.GetTeamInformation();
		var scenes = new List<string>();
		foreach(string name in GetTeamInfoNames(teamInfo, mercenary))
		{
			if (!scenes.Contains(name))
				scenes.Add(name);
		}
		
		return scenes;
	}
	
	/// <summary>
	/// The descriptor is cast to IngameModeBarbarianDescriptor, so it must be one. Enemy types are
	/// gathered from every mob group into a set first, so each barbarian scene is requested once.
	/// </summary>
	static List<string> GetBarbariansPrefabs(IngameModeDescriptor imd)
	{
		var scenes = new HashSet<EnemyCharType>();
		IngameModeBarbarianDescriptor imbd = imd as IngameModeBarbarianDescriptor;
		foreach (BarbarianMobDescriptor bmd in imbd.mobs.descriptors)
		{
			foreach (BarbarianSpecification bs in bmd.enemyGroup.enemySpecifications)
			{
				if (!scenes.Contains(bs.enemyType))
					scenes.Add(bs.enemyType);
			}
		}

		var interscenes = new List<string>();
		foreach(EnemyCharType name in scenes)
		{
			interscenes.Add(GetAdditiveLevelForBarbarian(name));
		}
		return interscenes;
	}
	
	/// <summary>
	/// PVPCastle reads a single team from its descriptor. PVP goes through every allied team and
	/// then every enemy team. Both merge names without duplicates.
	/// </summary>
	static List<string> GetPVPHeroes(IngameModeDescriptor imd)
	{
		var scenes = new List<string>();
		if(imd.mode == IngameMode.PVPCastle)
		{
			TeamInformation teamInfo = (imd as IngameModePVPCastleDescriptor).GetTeamInformation();
			foreach(string name in GetTeamInfoNames(teamInfo))
			{
				if (!scenes.Contains(name))
					scenes.Add(name);
			}
		} else if(imd.mode == IngameMode.PVP)
		{
			TeamInformation[] alliesInfo = (imd as IngameModePVPDescriptor).GetAlliesInformations();
			TeamInformation[] enemiesInfo = (imd as IngameModePVPDescriptor).GetEnemiesInformations();
			for(int j = 0; j < alliesInfo.Length; j++)
			{		
				foreach(string name in GetTeamInfoNames(alliesInfo[j]))
				{
					if (!scenes.Contains(name))
						scenes.Add(name);
				}
			}	
				
			for(int j = 0; j < enemiesInfo.Length; j++)
			{
				foreach(string name in GetTeamInfoNames(enemiesInfo[j]))
				{
					if (!scenes.Contains(name))
						scenes.Add(name);
				}
			}
		}
		return scenes;
	}
	
	static bool ShouldUseWeatherFx()
	{
		return GfxQualitySettings.Quality >= GfxQualitySettings.GfxQuality.High;
	}
	
	/// <summary>
	/// Weather effect scenes are added only at High quality or above. The HomeCastle event totem
	/// depends on the weather, not on quality.
	/// </summary>
	static List<string> GetStageScenes(IngameModeDescriptor imd)
	{
		List<string> scenes = new List<string>();
		
		if (imd.RequiresStageLoading)
		{
			// The stage starts as Invalid, so it is always resolved through RandomizeStage from
			// the descriptor's stage and id.
			Stage stage = Stage.Invalid;
			Weather weather = imd.GetWeather();
						
            if(stage == Stage.Invalid)
				stage = RandomizeStage(imd.stage, imd._id);
				
			if (ShouldUseWeatherFx())
				scenes.Add(GetAdditiveLevelForWeather(weather));
			
			// Partie Event
			if (imd.mode == IngameMode.HomeCastle & weather != Weather.None)
				scenes.Add(GetAdditiveLevelForEvent(weather));
            
			// The background is added before the enemy scene for the same resolved stage.
			scenes.Add(GetAdditiveLevelForStage(stage));
			scenes.Add(GetAdditiveLevelForEnemies(stage));
		}
		else if (ShouldUseWeatherFx())
		{
			scenes.Add(GetAdditiveLevelForWeather());
		}
		
		foreach (string scene in GetAdditiveLevelForMode(imd.mode))
		{
			scenes.Add(scene);
		}
		
		return scenes;
	}
	
	/// <summary>
	/// Empty slots and character types already in the bank are skipped. The mercenary is added only
	/// if its scene is not already listed. A pet counts only when its type is valid and not already
	/// loaded. Its form comes from Pet.GetForm using the pet's level.
	/// </summary>
	static string[] GetTeamInfoNames(TeamInformation teamInfo, bool mercenary = true)
	{
		var scenenames = new List<string>();
		for (int i = 0; i < teamInfo.chars.Length; i++)
		{
			if (teamInfo.chars[i] != null && !PrefabBankChar.Instance.IsLoaded(teamInfo.chars[i].charType))
				scenenames.Add( GetAdditiveLevelForPlayerChar(teamInfo.chars[i].charType));
		}
		if(mercenary && teamInfo.HasMercenary() && 
		   !PrefabBankChar.Instance.IsLoaded(teamInfo.mercenary.charType) && 
		   !scenenames.Contains(GetAdditiveLevelForPlayerChar(teamInfo.mercenary.charType)))
			scenenames.Add(GetAdditiveLevelForPlayerChar(teamInfo.mercenary.charType));
    	if (teamInfo.pet != null && 
			teamInfo.pet.petType != PetType.Invalid && 
			!PrefabBankChar.Instance.IsLoaded(teamInfo.pet.petType))
			scenenames.Add(GetAdditiveLevelForPet(teamInfo.pet.petType, Pet.GetForm(teamInfo.pet.petType, teamInfo.pet.level)));
		
		
		return scenenames.ToArray();
	}
	
    /// <summary>
    /// Picks between a stage and its Sub variant by calling RandomExtended.ChoiceSeeded with the
    /// hash of the descriptor id as the seed. Castle, and any value not listed, resolves to Castle.
    /// For example, ForestSub yields either Forest or ForestSub.
    /// </summary>
    static Stage RandomizeStage(Stage stage, string id)
	{
        int seed = id.GetHashCode();
        switch (stage)
		{
			case Stage.Castle:				return Stage.Castle;
			
			case Stage.Darkness:			
			case Stage.DarknessSub:			return RandomExtended.ChoiceSeeded(new Stage[] {Stage.Darkness, Stage.DarknessSub}, seed);
			
			case Stage.Forest:				
			case Stage.ForestSub:			return RandomExtended.ChoiceSeeded(new Stage[] {Stage.Forest, Stage.ForestSub}, seed);
			
			case Stage.IceLand:				
			case Stage.IceLandSub:			return RandomExtended.ChoiceSeeded(new Stage[] {Stage.IceLand, Stage.IceLandSub}, seed);
			
			case Stage.Mountain:				
			case Stage.MountainSub:			return RandomExtended.ChoiceSeeded(new Stage[] {Stage.Mountain, Stage.MountainSub}, seed);
			
			default:                        return Stage.Castle;
		}
		
    }		
}
