/*
 * Holds the game constants table as plain data classes filled from JSON, one field per section,
 * plus lookup helpers. SchemaTBTable is the root, and UpgradeableConsts is the shared base for
 * each building's per-level row, turning minutes and costs into seconds and Price values.
 * SchemaTBTableBuilding keeps one array per building type indexed by level and maps enum values or
 * floor objects to the matching array. Other sections cover bazaar chests, builders, warehouse
 * slots and minimum keep levels. Helpers return null or 0 for cases they do not know.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class SchemaTBTable
{
	public SchemaTBTablePvp Pvp = null;
	public SchemaTBTableBuilding Building;
	public SchemaTBTableSpeedup Speedup;
	public SchemaTBTablePeaceTreaty PeaceTreaty;
	public SchemaTBTableEnemyAttributes EnemyAttributes;
	public SchemaTBTableHeroesAttributes HeroesAttributes;
	public SchemaTBTableCrafting Crafting;
	public SchemaTBTableResearches WarmasterResearches;
	public SchemaTBTableConstant Constants;
	public SchemaTBTableBazaar Bazaar;
	public SchemaTBTableScrolls Scrolls;
	public SchemaTBTableQuestZones QuestZones;
	public SchemaTBTablePetSetPart PetSetPart;
	public SchemaTBTableSet Set;
	public SchemaTBTableBlackList BlackList;
	/// <summary>
	/// Uses the same name-list shape as BlackList.
	/// </summary>
	public SchemaTBTableBlackList ProfanityChat;
	public SchemaTBTableQuest Quest;
	public SchemaTBTableChatLanguage ChatLanguage;
	public SchemaTBTableGuild Guild;   
	public SchemaTBTableHeroRestoration[] HeroRestoration;
	public SchemaTBTableFastTravel FastTravel;
	public SchemaTBTableTrainHero[] TrainingHero;
	public SchemaTBTableDailyPrizesSet Daily;
	public SchemaTBTableFriend Friend;
	public SchemaTBTableBuilders Builder;
	public SchemaTBTableMissions Missions;
	public SchemaTBTableEvents Events;
	public SchemaTBTableVideoAds[] VideoAdsServices;
	public SchemaTBTVideoAdsReward RewardedActions;

    /// <summary>
    /// Both version getters read the Constants section, so it must have been deserialized.
    /// </summary>
    public string GetVersion() {
    	return Constants.spreadsheetVersion;    	
    }
	
	public string GetABTestingVersion() {
    	return Constants.spreadsheetSufix;    	
    }	
	
    ///<summary>
    /// All upgradeable object constants shares this:
    ///</summary>
    public class UpgradeableConsts {        
        public int upgradeTimeInMinutes;
        public int upgradeCostStone;
		public int upgradeCostSilver;
		public int upgradeCostGold;
		
		/// <summary>
		/// Returns the text unchanged; because it is virtual, a derived row type can replace it.
		/// </summary>
		public virtual string ProcessDescription(string s) 
		{
			return s;
		}
		
		/// <summary>
		/// For 90 minutes this gives 5400 seconds.
		/// </summary>
		public int UpgradeTimeInSeconds 
		{
			get 
			{
				return this.upgradeTimeInMinutes * 60;
			}
		}
		
		/// <summary>
		/// Picks one currency by priority: silver if positive, else stone if positive, else gold,
		/// even when the gold cost is 0. A row with both silver and stone costs is priced in silver
		/// alone.
		/// </summary>
		public Price GetUpgradePrice()
		{
			if(this.upgradeCostSilver > 0) 
				return new Price(Currency.Silver, this.upgradeCostSilver);
			else if(this.upgradeCostStone > 0)
				return new Price(Currency.Stone, this.upgradeCostStone);
			return new Price(Currency.Gold, this.upgradeCostGold);
		}
		
		public Price GetHurryUpgradePrice() 
		{
			// Time part: minutes converted to seconds, times the gold-per-second rate, rounded up.
			// For 10 minutes at 0.5 per second this is ceil(600 × 0.5) = 300.
			int valueInSeconds = Mathf.CeilToInt(this.upgradeTimeInMinutes*60 * CacheHomeCastle.GetHurryGoldCostPerSecond());
			int valueInSilver = 0;
			// The resource cost is converted through the exchange ratios using the same silver,
			// then stone, then gold priority as GetUpgradePrice. A gold cost is added as it is.
			if(this.upgradeCostSilver>0) 
				valueInSilver = CacheHomeCastle.GetExchangeRatios().GetCurrencyForGold(Currency.Silver, this.upgradeCostSilver);
			else if(this.upgradeCostStone>0)
				valueInSilver = CacheHomeCastle.GetExchangeRatios().GetCurrencyForGold(Currency.Stone, this.upgradeCostStone);
			else
				valueInSilver = this.upgradeCostGold;
			
			// The hurry price is always in gold and is the sum of the time part and the converted
			// resource part.
			return new Price(Currency.Gold, valueInSeconds + valueInSilver);
		}
    }
}

public class VideoRewards {
	public int quantity;
	public int reward;
}

public class SchemaTBTVideoAdsReward {
	public VideoRewards watchVideos;
}

public class SchemaTBTableBazaar
{
	/// <summary>
	/// One shape serves every chest: a gold cost, counts per item rarity, reward amounts and counts
	/// per scroll type. A field that a chest's data leaves out keeps 0.
	/// </summary>
	public class SchemaBazaarChests {
		public int costInGold;
		// ITEMS TYPES
		public int superior;
		public int arcane;
		public int rare;
		public int illustrious;
		public int legendary;
		public int epic;
		public int mythic;
		public int uncommon;
		public int fine;
		public int setPart;
		public int epicProbability; // those are for the GearChest only
		public int mythicProbability; // those are for the GearChest only
		// REWARDS TYPES
		public int silver;
		public int stone;
		public int mercenary;
		// SCROLLS TYPES
		public int scrollHeroXp;
		public int scrollHeroHp;
		public int scrollHeroDmg;
		public int scrollHeroRecovery;
		public int scrollRevealSurroundingArmies;
		public int scrollResourceOutput;
		public int scrollPetXp;
		public int scrollRelocate;
		public int scrollChangeName;
		
		/// <summary>
		/// Counts the eight item fields and the nine scroll fields; uncommon, fine, both
		/// probabilities and the silver, stone and mercenary rewards are left out. For superior 2,
		/// epic 1 and scrollHeroXp 3 the sum is 6.
		/// </summary>
		public int SumChestItems() {
			int itemquantity = this.superior + this.arcane + this.rare + this.illustrious + this.legendary + this.epic + this.mythic + this.setPart;
			int scrollquantity = this.scrollHeroXp + this.scrollHeroHp + this.scrollHeroDmg + this.scrollHeroRecovery + this.scrollRevealSurroundingArmies + 
					this.scrollResourceOutput + this.scrollPetXp + this.scrollRelocate + this.scrollChangeName;
			return itemquantity + scrollquantity;
		}
	}
	public class SchemaBazaarDailyRewardExtra {
		public int inferiorScroll;
		public int superiorScroll;
	}
	public SchemaBazaarChests GearChest;
	public SchemaBazaarChests GearChestProbabilities; // This variables are only used to get the epic and mythic probabilites numbers that stays disabled in game spreadsheet
	public SchemaBazaarChests BigScrollChest;
	public SchemaBazaarChests Treasure;
	public SchemaBazaarChests StarterChest;
	public SchemaBazaarChests ScrollChest;
	public SchemaBazaarChests DailyReward;
	public SchemaBazaarDailyRewardExtra DailyRewardExtra;
	
    /// <summary>
    /// Only the five purchasable chests have a price here; DailyChest and any other value cost 0.
    /// </summary>
    public int GetPriceInGold (BazaarAsset bazaarType) {
    	switch (bazaarType) {
    		case BazaarAsset.GearChest:
    			return this.GearChest.costInGold;
    		case BazaarAsset.BigScrollChest:
				return this.BigScrollChest.costInGold;
    		case BazaarAsset.ScrollChest:
				return this.ScrollChest.costInGold;
			case BazaarAsset.StarterChest:
    			return this.StarterChest.costInGold;
    		case BazaarAsset.Treasure:
    			return this.Treasure.costInGold;
    		default:
    			return 0;
    	}
    }
	
	/// <summary>
	/// The GearChest case copies values from GearChestProbabilities into GearChest's two
	/// probability fields before returning it, so the shared GearChest object is changed on each
	/// call. DailyChest returns DailyReward, and an unknown type returns null.
	/// </summary>
	public SchemaBazaarChests GetChestsInfo(BazaarAsset bazaarType) {
		switch(bazaarType) {
			case BazaarAsset.GearChest:
				this.GearChest.epicProbability = this.GearChestProbabilities.epic;
				this.GearChest.mythicProbability = this.GearChestProbabilities.mythicProbability;
				return this.GearChest;
			case BazaarAsset.BigScrollChest:
				return this.BigScrollChest;
			case BazaarAsset.ScrollChest:
				return this.ScrollChest;
			case BazaarAsset.StarterChest:
				return this.StarterChest;
			case BazaarAsset.Treasure:
				return this.Treasure;
			case BazaarAsset.DailyChest:
				return this.DailyReward;
		}
		return null;
	}
	
	/// <summary>
	/// Lists each scroll type whose count is at least 1, in the order of the checks below rather
	/// than the field order. A type is added once whatever its count, so 3 hero-XP scrolls add
	/// scrollHeroXp once.
	/// </summary>
	public ScrollAsset[] GetScrollsInChest(SchemaBazaarChests scrollChest) {
		List<ScrollAsset> scrollList = new List<ScrollAsset>();
		if(scrollChest.scrollChangeName >= 1) {
			scrollList.Add(ScrollAsset.scrollChangeName);
		}
		if(scrollChest.scrollHeroDmg >= 1) {
			scrollList.Add(ScrollAsset.scrollHeroDmg);
		}
		if(scrollChest.scrollHeroHp >= 1) {
			scrollList.Add(ScrollAsset.scrollHeroHp);
		}
		if(scrollChest.scrollHeroRecovery >= 1) {
			scrollList.Add(ScrollAsset.scrollHeroRecovery);
		}
		if(scrollChest.scrollHeroXp >= 1) {
			scrollList.Add(ScrollAsset.scrollHeroXp);
		}
		if(scrollChest.scrollPetXp >= 1) {
			scrollList.Add(ScrollAsset.scrollPetXp);
		}
		if(scrollChest.scrollRelocate >= 1) {
			scrollList.Add(ScrollAsset.scrollRelocate);
		}
		if(scrollChest.scrollResourceOutput >= 1) {
			scrollList.Add(ScrollAsset.scrollResourceOutput);
		}
		if(scrollChest.scrollRevealSurroundingArmies >= 1) {
			scrollList.Add(ScrollAsset.scrollRevealSurroundingArmies);
		}
		return scrollList.ToArray();
	}
}

public class SchemaTBTableBlackList
{
	public string[] name;
}

public class SchemaTBTableBuilders
{
	public SchemaTBTableBuilder builder1;
	public SchemaTBTableBuilder builder2;
	public SchemaTBTableBuilder builder3;
	
	/// <summary>
	/// Maps index 0, 1 and 2 to builder1, builder2 and builder3; any other index gives null.
	/// </summary>
	public SchemaTBTableBuilder GetBuilder (int index) {
        SchemaTBTableBuilder builder = null;
		
        switch (index) {
        case 0:
            builder = builder1;
            break;
        case 1:
            builder = builder2;
            break;
        case 2:
            builder = builder3;
            break;
        default:
            break;
        }
        return builder;
    }
	
	/// <summary>
	/// Expects an index from 0 to 2, since the price is read straight from GetBuilder's result.
	/// </summary>
	public int GetBuilderPrice(int builderIndex)
	{
		return this.GetBuilder(builderIndex).price;
	}
}

public class SchemaTBTableBuilder {
	public int price;
}

public class SchemaTBTableBuilding
{
	public class SchemaWarehouseSlots 
	{
		public class SchemaSlotCost
		{
			 public int costInGold;
		}
		
        public SchemaSlotCost[] slot;
	}

    public SchemaWarehouseSlots WarehouseSlots;

    /// <summary>
    /// Index 0 is free, and index n reads slot n − 1 clamped to the last slot. With three slots,
    /// index 1 reads slot[0] and index 7 reads slot[2]. A negative index ends up at slot[0] after
    /// the clamp.
    /// </summary>
    public int GetWarehouseSlotsCost(int index)
    {
		if(index == 0)
		{
			return 0;
		}
		index--;
        index = Mathf.Clamp(index, 0, WarehouseSlots.slot.Length - 1);
        return WarehouseSlots.slot[index].costInGold;
    }

    public class SchemaKeepMinLevel 
	{
		public int Armory;
		public int Warmaster;
		public int Tavern;
		public int Petshop;
		public int Blacksmith;
		/// <summary>
		/// Per-floor minimums. The constructor gives each array four zero entries, so when the data
		/// leaves them out, floors 0 to 3 still read 0.
		/// </summary>
		public int[] Warehouse;
		public int[] Stonecutter;
		public int[] Silvermint;
		
		public SchemaKeepMinLevel () {
			Warehouse = new int[4];
			Stonecutter = new int[4];
			Silvermint = new int[4];
		}
    }
	
	public SchemaKeepMinLevel KeepMinLvL;
	/// <summary>
	/// floor matters only for Silvermint, Stonecutter and Warehouse, where it indexes the per-floor
	/// array. The default of -1 is not a valid index, so those three need an explicit floor. Any
	/// other unknown type logs an error and returns 0.
	/// </summary>
	public int GetKeepMinLevel(BuildingType building, int floor = -1) {
		switch(building) {
			case BuildingType.Armory: return this.KeepMinLvL.Armory;
			case BuildingType.Blacksmith: return this.KeepMinLvL.Blacksmith;
			case BuildingType.Petshop: return this.KeepMinLvL.Petshop;
			case BuildingType.Tavern: return this.KeepMinLvL.Tavern;
			case BuildingType.Warmaster: return this.KeepMinLvL.Warmaster;
			case BuildingType.Silvermint: return this.KeepMinLvL.Silvermint[floor];
			case BuildingType.Stonecutter: return this.KeepMinLvL.Stonecutter[floor];
			case BuildingType.Warehouse: return this.KeepMinLvL.Warehouse[floor];
			default:
				Debug.LogError("GetKeepMinLevel does not know " + building);
				return 0;
		}
    }
	
	/// <summary>
	/// Each row of a building array is one level. The inherited fields give that level's upgrade
	/// time and cost, and the fields below are its research levels.
	/// </summary>
	public class SchemaWarmaster : SchemaTBTable.UpgradeableConsts{		
		
        public int worldMapSpeedResearchLevel;
        public int trapResearchLevel;
        public int heroSpellTierResearchLevel;
        public int fortressResearchLevel;
        public int catapultResearchLevel;
        public int archerResearchLevel;
        public int gateResearchLevel;
        public int safeResourcesLevel;
        public int towerResearchLevel;
        public int fastTravelResearchLevel;
		
	}
	public SchemaWarmaster[] Warmaster;

	public class SchemaPetshop : SchemaTBTable.UpgradeableConsts{
		public string petName;
        public PetType petType;
        public float initialStat;
        public float statPerLvl;
        public int unlockAtLvl;
        public int gold;
        public int silver;
        public int petId;
        public ItemSet set;

        /// <summary>
        /// Both stats are scaled by 100 and rounded up, and the per-level part starts at level 2.
        /// For initialStat 0.5, statPerLvl 0.25 and level 3 this gives 50 + 25 × 2 = 100. Level 1
        /// and below give the initial part only.
        /// </summary>
        public int GetBonus(int level) {
            return Mathf.CeilToInt(initialStat*100 + (float)statPerLvl*100 * Math.Max(0, (level - 1)));
        }
	}
	public SchemaPetshop[] Petshop;

	public class SchemaTavern : SchemaTBTable.UpgradeableConsts
	{
		public int maxFriendHero;
		public int minMercLevel;
		public int maxMercLevel;
	}
	public SchemaTavern[] Tavern;

	public class SchemaSilvermint : SchemaTBTable.UpgradeableConsts
	{
        public float productionSilverPerHour;
        public int storageLimitSilver;
	}
	public SchemaSilvermint[] Silvermint;

	public class SchemaStonecutter : SchemaTBTable.UpgradeableConsts
	{
        public float productionStonePerHour;
        public int storageLimitStone;
	}
	public SchemaStonecutter[] Stonecutter;

	public class SchemaArmory : SchemaTBTable.UpgradeableConsts
	{
		public float heroRestorationPercentReduction;
		public int trainingLevelCap;
	}
	public SchemaArmory[] Armory;

	public class SchemaBlacksmith : SchemaTBTable.UpgradeableConsts
	{
		public float craftingBonusPercentage;
	}
	public SchemaBlacksmith[] Blacksmith;

	public class SchemaKeep : SchemaTBTable.UpgradeableConsts
	{
		public float baseHp;
		public int buildingsLevelCap;
        public int silvermintQuantity;
        public int stonecutterQuantity;
        public int warehouseQuantity;
        public int storageLimitSilver;
        public int storageLimitStone;
		
		public float addingArchersRatio;
        public int archerCount;

        public bool catapultNeedsReload;
        public float reloadingCatapultRatio;
	}
	public SchemaKeep[] Keep;

	public class SchemaWarehouse : SchemaTBTable.UpgradeableConsts
	{
        public int storageLimitSilver;
        public int storageLimitStone;
	}
	public SchemaWarehouse[] Warehouse;

	public class SchemaBazaar : SchemaTBTable.UpgradeableConsts
	{
	}
	public SchemaBazaar[] Bazaar;

    /// <summary>
    /// Indexes the array directly, so level must lie within it. The Upgradeable overloads compare
    /// against the array length instead. Unknown types return null.
    /// </summary>
    public SchemaTBTable.UpgradeableConsts GetBuilding (BuildingType type, int level) {
        switch (type) {
        case BuildingType.Warmaster:
            return Warmaster[level];
        case BuildingType.Petshop:
            return Petshop[level];
        case BuildingType.Tavern:
            return Tavern[level];
        case BuildingType.Silvermint:
            return Silvermint[level];
        case BuildingType.Stonecutter:
            return Stonecutter[level];
        case BuildingType.Armory:
            return Armory[level];
        case BuildingType.Blacksmith:
            return Blacksmith[level];
        case BuildingType.Keep:
            return Keep[level];
        case BuildingType.Warehouse:
            return Warehouse[level];
        case BuildingType.Bazaar:
            return Bazaar[level];
        default:
            return null;
        }
    }

    /// <summary>
    /// Returns null when level is past the last row.
    /// </summary>
    public SchemaTBTable.UpgradeableConsts GetBuilding (Upgradeable building, int level) {
        SchemaTBTable.UpgradeableConsts[] array = GetBuildingArray(building);
        if (array.Length > level)
            return array[level];
        return null;
    }
   
    public SchemaTBTable.UpgradeableConsts GetBuilding (Upgradeable building) {
        SchemaTBTable.UpgradeableConsts[] array = GetBuildingArray(building);
        // Uses the floor's current level as the row index.
        int level = building.level;
        if (array.Length > level)
            return array[level];
        return null;
    }

    public SchemaTBTable.UpgradeableConsts GetBuildingNextLvl (Upgradeable building) {
        SchemaTBTable.UpgradeableConsts[] array = GetBuildingArray(building);
        // At the last level this index is past the array, so the result is null.
        int level = building.level + 1; //Next level
        if (array.Length > level)
            return array[level];
        return null;
    }

    public SchemaTBTable.UpgradeableConsts GetBuildingLastLvl (Upgradeable building) {
        SchemaTBTable.UpgradeableConsts[] array = GetBuildingArray(building);
        // Needs the array to hold at least one row.
        int level = array.Length - 1;
        return array[level];
    }
    
    public int GetLastLvl (Upgradeable building) {
        SchemaTBTable.UpgradeableConsts[] array = GetBuildingArray(building);
        return array.Length - 1;
    }

    /// <summary>
    /// An unknown type gives 0.
    /// </summary>
    public int GetLastLvl (BuildingType type) {
        SchemaTBTable.UpgradeableConsts[] array = GetBuildingArray(type);
        if (array != null)
            return array.Length - 1;
        return 0;
    }
    
    /// <summary>
    /// Maps the runtime class of the floor object to its constants array by type tests. A floor of
    /// none of these classes gives null.
    /// </summary>
    private SchemaTBTable.UpgradeableConsts[] GetBuildingArray(Upgradeable building) {
    	if (building is SchemaWarmasterFloor)
    		return Warmaster;
    	if (building is SchemaPetshopFloor)
    		return Petshop;
    	if (building is SchemaTavernFloor)
    		return Tavern;
    	if (building is SchemaSilvermintFloor)
    		return Silvermint;
    	if (building is SchemaStonecutterFloor)
    		return Stonecutter;
    	if (building is SchemaArmoryFloor)
    		return Armory;
    	if (building is SchemaBlacksmithFloor)
    		return Blacksmith;
    	if (building is SchemaKeepFloor)
    		return Keep;
    	if (building is SchemaWarehouseFloor)
    		return Warehouse;
    	if (building is SchemaBazaarFloor)
    		return Bazaar;
    	
    	return null;
    }
    
    public SchemaTBTable.UpgradeableConsts[] GetBuildingArray(BuildingType type) {
        switch (type) {
        case BuildingType.Warmaster:
            return Warmaster;
        case BuildingType.Petshop:
            return Petshop;
        case BuildingType.Tavern:
            return Tavern;
        case BuildingType.Silvermint:
            return Silvermint;
        case BuildingType.Stonecutter:
            return Stonecutter;
        case BuildingType.Armory:
            return Armory;
        case BuildingType.Blacksmith:
            return Blacksmith;
        case BuildingType.Keep:
            return Keep;
        case BuildingType.Warehouse:
            return Warehouse;
        case BuildingType.Bazaar:
            return Bazaar;
        default:
            return null;
        }
    }

    /// <summary>
    /// Returns the first row with the given pet type and a non-empty name, so rows without a name
    /// are skipped. Returns null when none match.
    /// </summary>
    public SchemaPetshop GetPetConsts(PetType petType) {
        foreach (SchemaPetshop pet in Petshop) {
            if (pet.petType == petType && !string.IsNullOrEmpty(pet.petName))
                return pet;
        }
        return null;
    }
}
