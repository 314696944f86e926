/*
 * Keeps one persistent registry of character-related banks: player heroes and barbarians keyed by
 * type, pets, the princess, herald, escort and a list of builders, and builds hero and pet models
 * from them. Loaders hand banks in through the Set methods, and each of those calls counts one
 * received loading. NotifyLoadingsTriggered fixes how many loadings are expected, and
 * AreAssetsReady compares the two counts. RemoveUnusedChars and Reset destroy the bank objects and
 * reset the counters so a later loading pass starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValterenResourceManagement;


/**
 * The PrefabBankChar is a manager for all prefabs of char-related
 * prefabs used in a game scene. This insures a few things:
 * 
 * - Char prefab prefab for all chars is ready ahead of time, so no stutter 
 * during scene usage.
 * - Char instantiation is easier and faster
 * - Garbage collection is more steady throughout the game
 * 
 * The bank instance can be referred to directly from anywhere, using PrefabBankChar.Instance,
 * and you have access to all methods.
 * 
 **/ 
public class PrefabBankChar : MonoBehaviour {
    /// <summary>
    /// Tier numbers used where a tier is expected but no regular equipment tier applies; in this
    /// class ghostTier is what a dead hero is built with.
    /// </summary>
    public const int nakedTier = -1;
    public const int ghostTier = -2;
    public const int mercenaryTier = -3;

    // used for progress
    int loadingsTriggered = -1;
    int loadingsReceived;

    private Dictionary <CharType, PrefabBankPlayerChar> prefabBankPlayerChars;
    private Dictionary <EnemyCharType, PrefabBankBarbarian> prefabBankBarbarians;
    private Dictionary <PetType, PrefabBankPet> prefabBankPets;
    private PrefabBankPrincess prefabBankPrincess;
    private PrefabBankHerald prefabBankHerald;
    private PrefabBankEscort prefabBankEscort;
    private List <PrefabBankBuilder> prefabBankBuilder;

    //Keep a local copy around for scenes to use if loading assets 
    //When not in bootstrap
    public BuilderData _builderData;

    /// <summary>
    /// Resolves to 1 only when graphics quality is High and the device is not an iPhone 4; every
    /// other case gives 0.
    /// </summary>
    public static int TextureLevel
    {
        get
        {
            if (GfxQualitySettings.Quality == GfxQualitySettings.GfxQuality.High)
                //Don't use high quality textures on iPhone 4
                return DeviceUtils.GetIphoneModel() != DeviceUtils.IphoneModel.iPhone4 ? 1 : 0;
            return 0;

        }
    }


    public BuilderData BuilderData
    {
        get { return _builderData; }
    }

    #region Singleton management

    static PrefabBankChar instance = null;

    public static PrefabBankChar Instance
    {
        get {
            return instance; 
        }
    }

    #endregion

    #region Lifecycle management

    /// <summary>
    /// A second instance destroys its own GameObject and returns before touching the dictionaries,
    /// so the first instance and its contents survive scene loads.
    /// </summary>
    void Awake()
    {
        if (instance != null) {
            Destroy(gameObject);
            return;
        }
        
        // init data structures
        instance = this;
        prefabBankPlayerChars = new Dictionary <CharType, PrefabBankPlayerChar>();
        prefabBankBarbarians = new Dictionary <EnemyCharType, PrefabBankBarbarian>();
        prefabBankPets = new Dictionary <PetType, PrefabBankPet>();
        
        DontDestroyOnLoad(gameObject);
    }
    
    /// <summary>
    /// Clears the static reference only if it points here, so a destroyed duplicate does not unset
    /// the live instance.
    /// </summary>
    void OnDestroy()
    {
        if (instance == this) {
            instance = null;
        }
    }
    #endregion
    
    #region Queries
    
    /// <summary>
    /// True once the matching Set method has stored a bank for that type, and false again after
    /// cleanup removes it.
    /// </summary>
    public bool IsLoaded(CharType type) 
    {
        return prefabBankPlayerChars.ContainsKey(type);
    }
    
    public bool IsLoaded(EnemyCharType type) 
    {
        return prefabBankBarbarians.ContainsKey(type);
    }

    public bool IsLoaded(PetType type) 
    {
        return prefabBankPets.ContainsKey(type);
    }
    #endregion
    
    #region Character Management
    
    /// <summary>
    /// Dead heroes are built at ghostTier and ignore their inventory; living ones are built from
    /// the inventory contents.
    /// </summary>
    public GameObject CreateHeroModel(CharInformation charInfo, int textureReductionLevel)
    {
        PrefabBankPlayerChar bankPlayerChar = GetPrefabBankPlayerChar(charInfo.charType);
        if (charInfo.dead)
            return bankPlayerChar.CreateCharModel(ghostTier, textureReductionLevel).gameObject;
        return bankPlayerChar.CreateCharModel(charInfo.inventory, textureReductionLevel).gameObject;
    }

    /// <summary>
    /// Re-dresses an existing model in place instead of instantiating a new one; the model must
    /// carry a PlayerCharacterVisual component, and the same object is returned.
    /// </summary>
    public GameObject UpdateModelTier(GameObject model, CharInformation charInfo, int textureReductionLevel)
    {
        PlayerCharacterVisual charVisual = model.GetComponent<PlayerCharacterVisual>();

        if (charInfo.dead)
            charVisual.SetupFromTier(ghostTier, textureReductionLevel);
        else
            charVisual.SetupFromInventory(charInfo.inventory, textureReductionLevel);

        return model;
    }

    /// <summary>
    /// Uses one tier for weapon, armor and helm alike, e.g. tier 2 becomes weapon 2, armor 2, helm
    /// 2.
    /// </summary>
    public GameObject CreateHeroModel(CharType charType, int tier, int textureReductionLevel)
    {
        return CreateHeroModel(charType, tier, tier, tier, textureReductionLevel);
    }

    public GameObject CreateHeroModel(CharType charType, int tier, bool weaponEnabled, bool armorEnabled, bool helmEnabled, int textureReductionLevel)
    {
        PrefabBankPlayerChar bankPlayerChar = GetPrefabBankPlayerChar(charType);
        return bankPlayerChar.CreateCharModel(tier, weaponEnabled, armorEnabled, helmEnabled, textureReductionLevel).gameObject;
    }
    
    /// <summary>
    /// Fills in the texture reduction from TextureLevel, so callers get 0 or 1 depending on quality
    /// and device.
    /// </summary>
    public GameObject CreateHeroModel(CharType charType, int weaponTier, int armorTier, int helmTier)
    {
        return CreateHeroModel(charType, weaponTier, armorTier, helmTier, PrefabBankChar.TextureLevel);
    }

    public GameObject CreateHeroModel(CharType charType, int weaponTier, int armorTier, int helmTier, int textureReductionLevel)
    {
        PrefabBankPlayerChar bankPlayerChar = GetPrefabBankPlayerChar(charType);
        return bankPlayerChar.CreateCharModel(weaponTier, armorTier, helmTier, textureReductionLevel).gameObject;
    }
    
    #endregion
    
    #region Pet Management
    
    /// <summary>
    /// Instantiates the pet's model prefab, so each call yields a new scene object.
    /// </summary>
    public GameObject CreatePetModel(PetType petType)
    {
        return Instantiate(GetPetPrefab(petType).modelPrefab) as GameObject;
    }
    #endregion
    
    #region Simple getters
    
    /// <summary>
    /// Returns null rather than throwing when no bank was registered for the type; the prefab
    /// getters below dereference this result directly.
    /// </summary>
    public PrefabBankPlayerChar GetPrefabBankPlayerChar(CharType charType)
    {
        return prefabBankPlayerChars.ContainsKey(charType) ?
            prefabBankPlayerChars[charType] : null;
    }
    
    public PrefabBankBarbarian GetPrefabBankBarbarian(EnemyCharType charType) 
    {
        return prefabBankBarbarians.ContainsKey(charType) ?
            prefabBankBarbarians[charType] : null;
    }
    
    public GameObject GetPlayerCharPrefab(CharType charType) 
    {
        return GetPrefabBankPlayerChar(charType).prefab;
    }
    
    public GameObject GetBarbarianCharPrefab(EnemyCharType charType) 
    {
        return GetPrefabBankBarbarian(charType).prefab;
    }
    /// <summary>
    /// Yields the Pet component loaded from the entry's prefab asset, or null when the pet type has
    /// no bank.
    /// </summary>
    public Pet GetPetPrefab(PetType petType) 
    {
        return prefabBankPets.ContainsKey(petType) ?
            prefabBankPets[petType].prefabAsset.LoadPrefab<Pet>() : null;
    }

    public ObjectToCarry GetObjectToCarry()
    {
        return prefabBankPrincess.objectToCarry;
    }

    public PrincessController GetPrincessPrefab()
    {
        return prefabBankPrincess.prefab;
    }

    public HeraldController GetHeraldPrefab()
    {
        return prefabBankHerald.prefab;
    }

    public AudioClip GetHeraldPopUpInfoSFX()
    {
        return prefabBankHerald.popUpInfoSFX;
    }

    public AudioClip GetHeraldMissionCompleteSFX()
    {
        return prefabBankHerald.missionCompleteSFX;
    }

    public ObjectToEscort GetObjectToEscort()
    {
        return prefabBankEscort.objectToEscort;
    }

    public Wagon GetEscortPrefab()
    {
        return prefabBankEscort.prefab;
    }

    public CharController GetMountedEscortPrefab()
    {
        return prefabBankEscort.mountedPrefab;
    }

    /// <summary>
    /// The builder config's skin type is used as an index into the list and clamped to its range,
    /// e.g. with 2 builders a skin value of 5 picks index 1 and a negative value picks index 0.
    /// Builders sit in the order their banks arrived through SetPrefabBankBuilder.
    /// </summary>
    public BuilderController GetBuilderPrefab(int builderIndex)
    {
        if (prefabBankBuilder != null && prefabBankBuilder.Count >= 1) {
            BuilderData.BuilderCfg bCfg = _builderData.GetBuilderCfg(builderIndex);

            int index = (int)bCfg.SkinType;
            index = Mathf.Clamp(index, 0, prefabBankBuilder.Count - 1);
            return prefabBankBuilder[index].prefab;
        }
        
            Debug.LogWarning("Can't find any builder model!");
            return null;

    }
    
    #endregion
    
    #region Setters
    
    /// <summary>
    /// Storing through the indexer replaces any bank already held for that char type, yet still
    /// counts as another received loading.
    /// </summary>
    public void SetPrefabBankPlayerChar(PrefabBankPlayerChar pbpc) 
    {
        prefabBankPlayerChars[pbpc.charType] = pbpc;
        loadingsReceived += 1;
    }
    
    public void SetPrefabBankBarbarian(PrefabBankBarbarian pbb) 
    {
        prefabBankBarbarians[pbb.charType] = pbb;
        loadingsReceived += 1;
    }

    public void SetPrefabBankPet(PrefabBankPet pbp)
    {
        prefabBankPets[pbp.petType] = pbp;
        loadingsReceived += 1;
    }

    public void SetPrefabBankPrincess(PrefabBankPrincess pbp)
    {
        prefabBankPrincess = pbp;
        loadingsReceived += 1;
    }

    public void SetPrefabBankHerald(PrefabBankHerald pbh)
    {
        prefabBankHerald = pbh;
        loadingsReceived += 1;
    }

    public void SetPrefabBankEscort(PrefabBankEscort pbe)
    {
        prefabBankEscort = pbe;
        loadingsReceived += 1;
    }

    /// <summary>
    /// The list is created lazily on the first builder and only grows; no cleanup method here
    /// empties it.
    /// </summary>
    public void SetPrefabBankBuilder(PrefabBankBuilder pbb)
    {
        if (prefabBankBuilder == null) {
            prefabBankBuilder = new List<PrefabBankBuilder>();
        }

        prefabBankBuilder.Add(pbb);
        loadingsReceived += 1;
    }

    // used to trigger progress updates for chars
    public void NotifyLoadingsTriggered(int amount) 
    {
        loadingsTriggered = amount;
        loadingsReceived = 0;
    }

    public void ResetLoadingValues() 
    {
        loadingsTriggered = -1;
        loadingsReceived = 0;
    }

    public bool AreAssetsReady() 
    {
        // Requires an exact match, so receiving more loadings than announced reads as not ready.
        return loadingsTriggered >= 0 && loadingsReceived == loadingsTriggered;
    }
    
    #endregion

    #region Cleanup
    
    /// <summary>
    /// Does nothing at all when no party is configured. Otherwise it keeps only the party's player
    /// chars and drops all barbarians, pets, princess, herald and escort; builder banks stay.
    /// </summary>
    public void RemoveUnusedChars() {

        CharType[] configuredPartyMembers = CacheTeamInfo.GetPartyMembers();

        if (configuredPartyMembers != null) {
            // remove player chars not in the party from memory
            CharType[] pbpcCharTypes = new CharType[prefabBankPlayerChars.Keys.Count];
            // Keys are copied into an array first because removing entries from a dictionary while
            // enumerating its key collection throws.
            prefabBankPlayerChars.Keys.CopyTo(pbpcCharTypes, 0);

            foreach (CharType key in pbpcCharTypes) {
                // found
                CharType key1 = key;
                if (Array.Exists<CharType>(configuredPartyMembers, obj => obj == key1)) {
                    continue;
                }
            
                // not found
                Destroy(prefabBankPlayerChars[key].gameObject);
                prefabBankPlayerChars.Remove(key);    
            }

            // remove all barbarians
            EnemyCharType[] pbbCharTypes = new EnemyCharType[prefabBankBarbarians.Keys.Count];
            prefabBankBarbarians.Keys.CopyTo(pbbCharTypes, 0);

            foreach (EnemyCharType key in pbbCharTypes) {
                Destroy(prefabBankBarbarians[key].gameObject);
                prefabBankBarbarians.Remove(key);
            }

            // remove all pets
            PetType[] pbpsCharTypes = new PetType[prefabBankPets.Keys.Count];
            prefabBankPets.Keys.CopyTo(pbpsCharTypes, 0);

            foreach (PetType key in pbpsCharTypes) {
                Destroy(prefabBankPets[key].gameObject);
                prefabBankPets.Remove(key);
            }
            
            if (prefabBankPrincess != null)
            {
                Destroy(prefabBankPrincess.gameObject);
            }
            prefabBankPrincess = null;
            
            if (prefabBankHerald != null)
            {
                Destroy(prefabBankHerald.gameObject);
            }
            prefabBankHerald = null;

            if (prefabBankEscort != null)
            {
                Destroy(prefabBankEscort.gameObject);
            }
            prefabBankEscort = null;

            // Sets loadingsTriggered back to -1, so AreAssetsReady reports false until the next
            // loading pass is announced.
            ResetLoadingValues();
        }
    }
    
    /// <summary>
    /// Destroys every player char, barbarian and pet bank regardless of the party, plus the
    /// princess and escort, then resets the loading counters.
    /// </summary>
    public void Reset() 
    {   
        foreach (var pbpcPair in prefabBankPlayerChars) 
        {   
            // Destroy only marks the GameObject and does not touch the dictionary, so iterating it
            // here is fine; Clear afterwards drops the entries.
            Destroy(pbpcPair.Value.gameObject);
        }
        prefabBankPlayerChars.Clear();
        
        foreach (var pbbPair in prefabBankBarbarians) 
        {
            Destroy(pbbPair.Value.gameObject);
        }
        prefabBankBarbarians.Clear();
        
        foreach (var pbpPair in prefabBankPets) 
        {
            Destroy(pbpPair.Value.gameObject);
        }
        prefabBankPets.Clear();
        
        if (prefabBankPrincess != null)
        {
            Destroy(prefabBankPrincess.gameObject);
            prefabBankPrincess = null;
        }

        if (prefabBankEscort != null)
        {
            Destroy(prefabBankEscort.gameObject);
            prefabBankEscort = null;
        }

        ResetLoadingValues();
    }
    #endregion
}
