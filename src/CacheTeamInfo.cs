/*
 * Static access point for the shared team record held in CentralCache.info, covering player
 * profile values, main and defense lineups, per-hero stats and inventories, currency balances,
 * collector timing and pets. Every read and write goes directly into that record, so it must be
 * loaded before these methods are used; only a few getters check it for null. Inventory swaps,
 * sales and skill selection change local state first and then queue a server request on
 * RequestQueue. Inventory removals report count mismatches through CentralCache.NotifyDesync.
 * Collector full times are cached in a dictionary that UpdateCollectTime refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class CacheTeamInfo
{
	/// <summary>
	/// Inventory slot layout: indices 0-4 are equipped gear, 5-12 the 8-slot backpack, and 13-36
	/// the warehouse of 4 slots times 6 entries, giving 5 + 8 + 24 = 37 entries in total.
	/// </summary>
	public const int equippedSize = 5;
	public const int backpackSize = 8;
	public const int wareHouseSizePerSlot = 6;
	public const int wareHouseSlots = 4;
	public const int warehouseSize = 24;
	public const int maxInventorySize = 37;
	public const int backPackInitalIndex = 5;
	public const int backPackFinalIndex = 12;
	public const int warehouseInitalIndex = 13;
	public const int warehouseFinalIndex = 36;

	/// <summary>
	/// Both flags start true, so the first reader sees inventory and gear as needing a refresh.
	/// SetDirty raises both flags together with IsDirty.
	/// </summary>
	private static bool _inventoryDirty = true;

	private static bool _teamGearDirty = true;

	public static bool IsDirty { get; set; }

	/// <summary>
	/// Every accessor reads through this property, so replacing CentralCache.info moves all later
	/// reads and writes to the new record at once.
	/// </summary>
	private static CompleteTeamInfo Info 
	{
		get
		{
			return CentralCache.info;
		}
	}
	
	
	
	/// <summary>
	/// NotPlayerType marks an empty party slot and gives an empty id without a table lookup.
	/// </summary>
	public static string GetHeroId(CharType hero)
    {
        return (hero != CharType.NotPlayerType) ? Info.completeCharInfos[hero]._id : string.Empty;
    }

	public static SchemaCharacter.InternalCharInfo GetCharInfo(CharType charType)
	{
		// The result is null only when the record or its hero table isn't loaded. SetCharLevel,
		// SetCharLife and the inventory methods use the result directly, so they need a loaded
		// record.
		if (Info != null && Info.completeCharInfos != null)
		{
            return Info.completeCharInfos[charType].charInfo;
        }
        return null;
	}

	public static SchemaCharacter.InternalCharInfo GetCharInfoById(string id)
	{
		// Linear search comparing server ids. The first match wins, and an unknown id gives null.
		foreach (SchemaCharacter c in Info.completeCharInfos.Values)
		{
            if (c._id == id)
            {
                return c.charInfo;
            }
        }
		return null;
    }

	public static Dictionary<CharType, SchemaCharacter.InternalCharInfo> GetAllCharInfos()
	{
		Dictionary<CharType, SchemaCharacter.InternalCharInfo> infos = new Dictionary<CharType, SchemaCharacter.InternalCharInfo>();
		// Keys come from each hero's own charType field, so a later entry with the same charType
		// overwrites an earlier one.
		foreach (SchemaCharacter c in Info.completeCharInfos.Values)
		{
            infos[c.charInfo.charType] = c.charInfo;
        }
        return infos;
	}

	/// <summary>
	/// Equality comparer that GetMainAndDefenseHeroes passes to Distinct, so a hero in both lineups
	/// appears once.
	/// </summary>
	private class CharTypeComparer : IEqualityComparer<CharType>
	{
		public CharTypeComparer()
		{ }

		public bool Equals(CharType x, CharType y)
		{
			return x == y;
		}

		public int GetHashCode(CharType type)
		{
			return type.GetHashCode();
		}
	}

	public static string GetPlayerName()
	{
		return Info.username;
	}
	
	public static void SetPlayerName( string newName )
	{
		Info.username = newName;
	}

    public static string GetGameCenterName()
    {
        return Info.gamecenterUsername;
    }

    public static string GetGameCenterId()
    {
        return Info.gamecenterId;
    }

    public static string GetPlayServicesName()
    {
        return Info.playServicesUsername;
    }

    public static string GetPlayServicesId()
    {
        return Info.playServicesId;
    }

	public static int GetPlayerLevel ()
    {
		return Info.playerLevel;
	}
	
	public static float GetPlayerLevelPercentage()
	{
		return Info.playerXpRatio;
	}
	
	public static void SetPlayerLevelAndPercentage( int playerLevel, float playerXpRatio )
	{
		// Analytics logs a level-up only when the new level is strictly higher than the stored
		// one; equal or lower values are stored silently. Mission progress is reported every time.
		if( Info.playerLevel < playerLevel )
			AnalyticsManager.Instance.Logger.LogPlayerLevelUp(playerLevel);
		
		Info.playerLevel = playerLevel;
		Info.playerXpRatio = playerXpRatio;
		CacheMission.TryReportManagementProgress (playerLevel, MissionPlayer.Objectives.PlayerLevel);
	}
	
	public static int GetShownPlayerLevel()
	{
		// The shown level and ratio are stored apart from playerLevel and playerXpRatio and change
		// only through their own setters.
		return Info.shownPlayerLevel;
	}
	
	public static float GetShownPlayerLevelPercentage()
	{
		return Info.shownPlayerXpRatio;
	}
	
	public static void SetShownPlayerLevel(int playerLevel)
	{
		Info.shownPlayerLevel = playerLevel;
	}
	
	public static void SetShownPlayerLevelPercentage(float playerXpRatio)
	{
		Info.shownPlayerXpRatio = playerXpRatio;
	}
	
	public static void SetRating()
	{
		Info.rating = true;
	}

	public static bool Rating
	{
		get{ return Info.rating; }
	}

	public static void AddRenamedTimes()
	{
		// Only the local counter changes; no request is sent from here.
		Info.renamedTimes++;
	}

	public static int RenamedTimes
	{
		get{ return Info.renamedTimes; }
	}
	
	public static void SetPartyMembers(CharType[] charTypes, bool isMainTeam)
	{
		// The input length drives the loop, so a shorter array leaves the later lineup slots
		// unchanged. Nothing is sent to the server.
		for( int i=0; i<charTypes.Length; i++ )
		{
			if( isMainTeam )
			{
				if ( Info.currentTeam[i] != charTypes[i] )
				{
					Info.currentTeam[i] = charTypes[i];
				}
			}
			else
			{
				if ( Info.defenseTeam[i] != charTypes[i] )
				{
					Info.defenseTeam[i] = charTypes[i];
				}
			}
		}
	}

	public static CharType[] GetPartyMembers()
	{
		// Returns the stored array itself, not a copy, so the caller's writes change the cached
		// lineup.
		return (Info != null) ? Info.currentTeam : null;
	}

	public static CharType[] GetDefensePartyMembers()
	{
		return (Info != null) ? Info.defenseTeam : null;
	}

	public static CharType[] GetMainAndDefenseHeroes()
	{
		// Both lineups are joined, empty slots dropped and repeats removed in first-seen order.
		// For example, main [Melee, Archer, empty] and defense [Archer, Healer, empty] give
		// [Melee, Archer, Healer].
		List<CharType> allHeroes = new List<CharType>(GetPartyMembers());
		allHeroes.AddRange(GetDefensePartyMembers());
		
		return allHeroes.Where(charType => charType != CharType.NotPlayerType).Distinct(new CharTypeComparer()).ToArray();
	}

	public static CharType[] GetCharTypesInParty()
	{
		// Only the main lineup counts; the defense lineup isn't checked.
		return Info.currentTeam.Where( type => type != CharType.NotPlayerType).ToArray();
	}

	public static bool IsHeroOnParty( CharType charType )
	{
		CharType[] charTypesInParty = GetCharTypesInParty();

		return charTypesInParty.Contains( charType );
	}

	public static TeamInformation GetTeamInformation()
	{
		// Battle payload: the first three main slots, the equipped pet and the hired mercenary,
		// with source type None.
		TeamInformation teamInfo = new TeamInformation( GetCharInformationArray(),
		                                                GetEquippedPetInformation(),
                                                        CacheMercenaries.GetHiredMercenaryInfo(),
                                                        SchemaMercenary.SourceType.None);
		return teamInfo;
	}
	
	private static CharInformation[] GetCharInformationArray()
	{
		CharInformation[] infoArray = new CharInformation[3];
		
		// The array always has 3 entries. Empty slots become null entries instead of being
		// skipped.
		for( int i=0; i<3; i++ )
		{
			infoArray[i] = GetCharInformationForHero( Info.currentTeam[i] );
		}
		
		return infoArray;
	}

	public static CharInformation GetCharInformationForHero( CharType charType )
	{
		// This method and the two variants below differ only in which builder they call. All three
		// return null for an empty slot.
		return charType != CharType.NotPlayerType ? Info.completeCharInfos[charType].GetCharInformation() : null;
	}

	public static CharInformation GetCharInformationWithoutRestorationForHero(CharType charType)
	{
		return charType != CharType.NotPlayerType ? Info.completeCharInfos[charType].GetCharInformationWithoutRestoration() : null;
	}

	public static CharInformation GetCharInformationFullyRestored( CharType charType )
    {
		return charType != CharType.NotPlayerType ? Info.completeCharInfos[charType].GetCharInformationFullyRestored() : null;
	}
	
	public static bool IsGhost()
	{
		// True when every occupied main slot holds a dead hero. With no heroes at all, both counts
		// are 0 and the result is also true.
		CharInformation[] teamInformation = CacheTeamInfo.GetTeamInformation().chars;
		int amountOfHerosOnTeam = 0;
		int amountOfHerosDead = 0;
		foreach (CharInformation charInfo in teamInformation)
		{
			if (charInfo != null && charInfo.charType != CharType.NotPlayerType)
			{
				amountOfHerosOnTeam++;
				if (charInfo.dead)
				{	
					amountOfHerosDead++;
				}
			}
		}
		return amountOfHerosOnTeam == amountOfHerosDead;

	}

	public static void SetCharLevel( CharType charType, int level, float xpRatio )
	{
		SchemaCharacter.InternalCharInfo charInfo = GetCharInfo( charType );
		
		charInfo.level = level;
		charInfo.xpRatio = xpRatio;

        // Level-dependent stats are recalculated right after level and xpRatio change, so they
        // match the new level.
        charInfo.RecalculateBaseStats();
	}
	
	public static void SetCharLevel( string charId, int level, float xpRatio )
	{
		SchemaCharacter.InternalCharInfo charInfo = GetCharInfoById( charId );
		
		charInfo.level = level;
		charInfo.xpRatio = xpRatio;

        charInfo.RecalculateBaseStats();
	}
	
	public static void SetCharLife( CharType charType, float lifeRatio )
	{
		SchemaCharacter.InternalCharInfo charInfo = GetCharInfo( charType );
		
		charInfo.lifeRatio = lifeRatio;
		// dead follows the ratio: 0 or below marks the hero dead, and any positive value such as
		// 0.25 sets dead back to false.
		charInfo.dead = (lifeRatio <= 0) ? true : false;
	}
	
	public static void SetCharLife( string charId, float lifeRatio )
	{
		SchemaCharacter.InternalCharInfo charInfo = GetCharInfoById( charId );
		
		charInfo.lifeRatio = lifeRatio;
		charInfo.dead = (lifeRatio <= 0) ? true : false;
	}


	public static bool IsCharRanged(CharType type)
	{
		// These are fixed lists. A type in neither list, such as NotPlayerType, gives false from
		// both this method and IsCharMelee.
		return (type == CharType.Archer ||
		        type == CharType.Cannoneer ||
		        type == CharType.Healer ||
		        type == CharType.Summoner ||
		        type == CharType.Wizard);
	}
	
	public static bool IsCharMelee(CharType type)
	{
		return (type == CharType.Melee ||
		        type == CharType.Mounted ||
		        type == CharType.Pikeman ||
		        type == CharType.Summon);
	}
	
	// INVENTORY

	public static bool InventoryDirty
	{
		get { return _inventoryDirty; }
		set { _inventoryDirty = value; }
	}

	public static bool TeamGearDirty
	{
		get { return _teamGearDirty; }
		set { _teamGearDirty = value; }
	}

	public static void SetDirty()
	{
		// Raises the general flag and both specific flags at once.
		IsDirty = true;
		_inventoryDirty = true;
		_teamGearDirty = true;
	}

	public static Inventory GetInventoryForHero( CharType charType )
	{
		return charType != CharType.NotPlayerType ? Info.completeCharInfos[charType].GetInventory() : null;
	}

	public static bool HasItem( CharType charType, Item item )
	{
		// Matches by item _id rather than by reference, skipping null entries.
		return System.Array.Exists( GetCharInfo(charType).inventory, (Item obj) => (obj != null && obj._id == item._id) );
	}

	public static void SwapItems(CharType charType, int index1, int index2)
	{
		// inventoryOrder maps a slot index to an item position, with -1 for an empty slot.
		// Swapping two entries moves items between slots without touching the item array. For
		// example, [3, -1, 7] with indices 0 and 1 becomes [-1, 3, 7]. The local swap happens
		// before the same indices are queued to the server.
		int[] inventoryOrder = GetCharInfo(charType).inventoryOrder;
		int position1 = inventoryOrder[index1];
		int position2 = inventoryOrder[index2];
		inventoryOrder[index1] = position2;
		inventoryOrder[index2] = position1;

		var swapItemRequest = new UpdateInventoryRequest(GetHeroId(charType), index1, index2);
		RequestQueue.Instance.Add(swapItemRequest);
	}

	public static int GetServerSlotOrder(EquipSlot slot)
	{
		// Server order is 0-4 for weapon, armor, helm, accessory and sidearm. Any other slot gives
		// -1.
		if (slot == EquipSlot.Weapon)
		{
			return 0;
		}
		else if (slot == EquipSlot.Armor)
		{
			return 1;
		}
		else if (slot == EquipSlot.Helm)
		{
			return 2;
		}
		else if (slot == EquipSlot.Accessory)
		{
			return 3;
		}
		else if (slot == EquipSlot.Sidearm)
		{
			return 4;
		}

		return -1; 
	}

	public static int AddItem(CharType charType, Item item)
	{
		SchemaCharacter.InternalCharInfo charInfo = GetCharInfo(charType);

		// Returns the backpack slot used, or -1 when the backpack has no empty slot. Nothing is
		// sent to the server.
		int firstEmptySlotIndex = charInfo.FirstBackpackEmptySlot();
		if (firstEmptySlotIndex >= 0)
		{
			// The new position is one above the value GetHigherItemPosition returns. For example,
			// a highest position of 6 with first free slot 9 writes position 7 into
			// inventoryOrder[9].
			item.position = charInfo.GetHigherItemPosition() + 1;
			charInfo.inventoryOrder[firstEmptySlotIndex] = item.position;

			// Items live in a separate array from the slot order, so the item goes into its first
			// null entry regardless of which slot it was given.
			for (int i = 0; i < charInfo.inventory.Length; i++)
			{
				if (charInfo.inventory[i] == null)
				{
					charInfo.inventory[i] = item;
					break;
				}
			}
			return firstEmptySlotIndex;
		}
		else
		{
			Debug.LogWarning("Can't add item because the " + charType.ToString() + " inventory is full!");
			return -1;
		}
	}

	public static int GetInventoryOrderIndex(Item item, SchemaCharacter.InternalCharInfo charInfo)
	{
		// Returns the slot that holds the item's position, or -1 if no slot refers to it.
		int k = Array.FindIndex( charInfo.inventoryOrder, (int i) => (i == item.position) );
        return k;
	}

	public static void SellItem(CharType charType, Item[] items )
	{
		if( items.Length > 0 )
		{
			// The sale request is queued before the local removal.
			SellItemRequest request = new SellItemRequest( CacheTeamInfo.GetHeroId( charType ),
			                                              items );
			RequestQueue.Instance.Add( request );
			
			List<string> lstItemIds = new List<string>();

			for (int i = 0; i < items.Length; ++i)
			{
				lstItemIds.Add(items [i]._id);
			}

			// Each removal renumbers the higher positions, so items are found again by id on every
			// pass rather than by a position read up front.
			foreach (string itemId in lstItemIds) {
				RemoveItemById (charType, itemId);
			}
		}
		else
		{	
			Debug.LogWarning("Cant sell item because the selected item is null!");
		}
	}

	public static void RemoveItemById(CharType charType, string id)
	{
		SchemaCharacter.InternalCharInfo charInfo = GetCharInfo(charType);
		var item = charInfo.GetItemById( id );
		if (item != null)
		{
			RemoveItemByPosition(charType, item.position);
		} else {
			// An id the hero doesn't hold is reported as a desync instead of throwing.
			CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.RequestFailed, "Inventory Issues", GameRequests.SellItemRequest, 999));
		}
	}
	
	public static void RemoveItemByPosition(CharType charType, int position)
	{
		// Frees one position and closes the gap: the matching slot becomes -1, and every higher
		// position drops by 1 in both the slot order and the items. For example, positions 2, 4
		// and 5 with 4 removed leave 2 and 4. Each array must have exactly one match; any other
		// count is reported as a desync, and the changes already made are kept.
		SchemaCharacter.InternalCharInfo charInfo = GetCharInfo(charType);

		int oldInventoryOrderRemovedCount = 0;
		for (int i = 0; i < charInfo.inventoryOrder.Length; i++)
		{
			if (charInfo.inventoryOrder[i] == position)
			{
				charInfo.inventoryOrder[i] = -1;
				oldInventoryOrderRemovedCount++;
			}
			else if (charInfo.inventoryOrder[i] > position)
			{
				charInfo.inventoryOrder[i]--;
			}
		}
		if (oldInventoryOrderRemovedCount != 1)
		{
			CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.RequestFailed, "Inventory Issues", GameRequests.SellItemRequest, 999));
		}

		int itemRemovedCount = 0;
		for (int i = 0; i < charInfo.inventory.Length; i++)
		{
			if (charInfo.inventory[i] != null && charInfo.inventory[i].position == position)
			{
				charInfo.inventory[i] = null;
				itemRemovedCount++;
			}
			else if (charInfo.inventory[i] != null && charInfo.inventory[i].position > position)
			{
				charInfo.inventory[i].position--;
			}
		}
		if (itemRemovedCount != 1)
		{
			CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.RequestFailed, "Inventory Issues", GameRequests.SellItemRequest, 999));
		}
	}

	public static int GetWarehouseSlotsCount(CharType charType)
	{
		return GetCharInfo (charType).inventorySlots;
	}
	
	public static void AddWarehouseSlots( CharType charType )
	{
		SchemaCharacter.InternalCharInfo charInfo = GetCharInfo( charType );

		// Each extra warehouse slot adds 6 entries set to -1 (empty). For example, 19 entries
		// become 25.
		charInfo.inventorySlots++;

		int oldLength = charInfo.inventoryOrder.Length;
		int newLength = oldLength + wareHouseSizePerSlot;
		// Array.Resize puts a new array in the field, so a reference to the old inventoryOrder
		// held elsewhere no longer sees later changes.
		Array.Resize(ref charInfo.inventoryOrder, newLength);

		for (int i = oldLength; i < newLength; i++)
		{
			charInfo.inventoryOrder[i] = -1;
		}
	}

	// SKILLS

	public static bool[] GetUnlockedSkillsForHero( CharType charType )
	{
		// Returns the stored flag array itself, so the caller's changes affect the cache.
		return GetCharInfo( charType ).skillsUnlocked;
	}
	
	public static int GetSkillSelectedForHero( CharType charType )
	{
		return GetCharInfo( charType ).skillSelected;
	}
	
	public static void SetSkillSelectedForHero( CharType charType, int index )
	{
		// The local value is set before the server request is queued.
		GetCharInfo( charType ).skillSelected = index;
		
		RequestQueue.Instance.Add( new SetSkillSelectedForHeroRequest( charType, index ) );
	}


	// CURRENCY

	public static int GetBankBalance( Currency currency )
	{
		return Info.bankBalances[currency];
	}

	public static int GetBankLimit(Currency currency)
	{
		return Info.bankLimits[currency];
	}

	public static void AddCurrency(Currency currency, int value)
	{
        // The signed amount is added first. The result is clamped to the range 0 through the limit
        // only when the currency has a limit. For example, balance 900, limit 1000 and +300 stores
        // 1000; a currency with no limit keeps the raw sum.
        Info.bankBalances[currency] += value;

		if (Info.bankLimits.ContainsKey (currency))
		{
			Info.bankBalances[currency] = Mathf.Clamp(Info.bankBalances[currency], 0, Info.bankLimits[currency]);
		}
	}

	public static void AddCurrencyAmount(CurrencyAmount currencyAmount)
	{
		// Feedback labels are created before the balance changes.
		FeedbackLabelUtil.CreateCurrencyFeedbackAtAllLocations(currencyAmount);
		AddCurrency(currencyAmount.currency, currencyAmount.amount);
	}

	public static CurrencyAmount AmountMissingToPay( Price price )
	{
		// Shortfall, or null when the balance covers the price. For example, a price of 500
		// against a balance of 320 gives 180.
		int amountMissing = price.amount - GetBankBalance( price.currency );
		if( amountMissing > 0 )
			return new CurrencyAmount( price.currency, amountMissing );
		else
		   return null;
	}

	public static void Pay(Price price, bool buyingChest = false)
	{
		// Pay itself doesn't check that the balance covers the price. The sound is skipped when
		// PrefabBank isn't present, and the subtraction goes through AddCurrency, so its clamp
		// applies.
		FeedbackLabelUtil.CreateCurrencyFeedbackAtAllLocations(price);

		if (PrefabBank.Instance != null)
		{
			if (buyingChest)
				SoundManager.Instance.PlaySoundEffect(PrefabBank.Instance.prefabBankSound.chestBuySFX, false);
			else
				SoundManager.Instance.PlaySoundEffect(PrefabBank.Instance.GetResourceSpentSound(price.currency), false);
		}

		AddCurrency(price.currency, -price.amount);
	}

	/// <summary>
	/// Gold is paid from the bank, as Pay above does; no caller pays with the inventory's gold.
	/// </summary>
	public static void Pay(Price price, bool useInventoryGold, bool buyingChest = false)
	{
		Pay(price, buyingChest);
	}

	public static bool CanPassBankLimit( Price price )
	{
		// Strictly greater: a price equal to the limit gives false.
		return price.amount > GetBankLimit( price.currency  );
	}

	
	public static DateTime GetCollectTime(Currency currency, int floor)
	{
		// Collect times are kept per currency, with one entry per floor index.
		return Info.lastCollectTime[currency][floor];
	}

	public static void UpdateCollectTime(Currency currency, int floor)
	{
		// A negative floor resets floors 0 through 3 together. Either way, the cached full times
		// are then recomputed.
		if( floor >= 0 )
			Info.lastCollectTime[currency][floor] = TimeUtil.GetCorrectedUTCNow();
		else
		{
			for (int i = 0; i < 4; i++)
			{
				Info.lastCollectTime[currency][i] = TimeUtil.GetCorrectedUTCNow();
			}
		}
		
		RecalculateFullCollectorTime();
	}
	
	/// <summary>
	/// Filled only by RecalculateFullCollectorTime and read by IsCollectorFull.
	/// </summary>
	private static Dictionary<Currency, DateTime> fullCollectorTime = new Dictionary<Currency, DateTime>();
	/// <summary>
	/// For each floor, time to fill = storage * 3600 / rate per hour; e.g. 500 storage at 250 per
	/// hour gives 7200 s. Each floor measures from its own collect time, and the latest full time
	/// per currency is kept.
	/// </summary>
	public static void RecalculateFullCollectorTime()
	{
		int numFloors = CentralCache.info.completeBuildingsInfo.GetBasicInfoByType( BuildingType.Silvermint ).GetFloorNumber;
		// Starting at MinValue means that with zero floors the stored full time is MinValue, which
		// IsCollectorFull treats as already full.
		DateTime maxSilverTime = DateTime.MinValue;
		for( int i=0; i<numFloors; i++)
		{
			Upgradeable ups = CentralCache.info.completeBuildingsInfo.GetSpecificInfo().Silvermint[i].current;
			
			SchemaTBTableBuilding.SchemaSilvermint silverMint = TBTable.Info.Building.GetBuilding(ups) as SchemaTBTableBuilding.SchemaSilvermint;
			
			int secsToFull = Mathf.RoundToInt( silverMint.storageLimitSilver * (3600f / silverMint.productionSilverPerHour) );
			DateTime fullTime = CacheTeamInfo.GetCollectTime(Currency.Silver, i).AddSeconds(secsToFull);
			
			if( fullTime > maxSilverTime )
				maxSilverTime = fullTime;
		}
		fullCollectorTime[Currency.Silver] = maxSilverTime;
		
		
		// Same computation for stone, with its own floor count and building table.
		numFloors = CentralCache.info.completeBuildingsInfo.GetBasicInfoByType( BuildingType.Stonecutter ).GetFloorNumber;
		DateTime maxStoneTime = DateTime.MinValue;
		for( int i=0; i<numFloors; i++)
		{
			Upgradeable ups = CentralCache.info.completeBuildingsInfo.GetSpecificInfo().Stonecutter[i].current;
			
			SchemaTBTableBuilding.SchemaStonecutter stonecutter = TBTable.Info.Building.GetBuilding(ups) as SchemaTBTableBuilding.SchemaStonecutter;
			
			int secsToFull = Mathf.RoundToInt( stonecutter.storageLimitStone * (3600f / stonecutter.productionStonePerHour) );
			DateTime fullTime = CacheTeamInfo.GetCollectTime(Currency.Stone, i).AddSeconds(secsToFull);
			
			if( fullTime > maxStoneTime )
				maxStoneTime = fullTime;
		}
		fullCollectorTime[Currency.Stone] = maxStoneTime;		
	}
	
	public static bool IsCollectorFull(Currency currency)
	{
		DateTime thisFullTime = DateTime.MaxValue;
		// A currency with no cached entry falls back to MaxValue, so it never reports full.
		// Otherwise it is full once the corrected UTC time reaches the stored time.
		if (!fullCollectorTime.TryGetValue( currency, out thisFullTime ))
			thisFullTime = DateTime.MaxValue;
	
		bool full = TimeUtil.GetCorrectedUTCNow() >= thisFullTime;
	
		return full;
	}



	// PETS

	public static SchemaPet[] GetPetListInformation()
	{
		// Includes every pet entry, owned or not, in the dictionary's enumeration order.
		SchemaPet[] petList = new SchemaPet[Info.completePetInfos.Count];
		int i = 0;
		
		foreach (SchemaPet pet in Info.completePetInfos.Values)
		{
			petList[i] = pet;
			i++;
		}
		
		return petList;
    }

	public static PetType GetPetEquiped
	{
		get {
			return Info.currentPet;
		}
	}

	public static PetType GetDefensePetEquiped
	{
		get {
			return Info.defensePet;
		}
	}

	public static PetInformation GetEquippedPetInformation()
	{
		PetType petType = Info.currentPet;
		int petLevel = 0;
		float petStat = 0f;
		string petId = "0";

		// With no pet (Invalid), the result carries level 0, stat 0 and id "0".
		if (petType != PetType.Invalid)
		{
			SchemaPet petInfo = Info.completePetInfos [petType];

			petLevel = petInfo.level;
            // The stat grows linearly from level 1. For example, 10 + (4 - 1) * 2.5 = 17.5 at
            // level 4.
            petStat = petInfo.initialStat + (petLevel-1) * petInfo.statPerLvl;
			petId = petInfo._id;
		}
		
		return new PetInformation( petType, petLevel, petStat, petId );
	}
	
	public static void InitializePet(PetType petType, string id)
	{
		// The entry is created if missing, then always reset to level 1 and owned with the given
		// id, so an already owned pet also drops back to level 1.
		if (!Info.completePetInfos.ContainsKey(petType))
		{
			Info.completePetInfos.Add(petType, new SchemaPet());
			Info.completePetInfos[petType].petType = petType;
		}
		
		Info.completePetInfos[petType].level = 1;
		Info.completePetInfos[petType]._id = id;
		Info.completePetInfos[petType].owned = true;
	}
	
	public static void SetPet(PetType petType, string id)
	{
		// Only the equipped pet type is stored locally; no request is sent.
		if(petType == Info.currentPet)
			return;
		
		Info.currentPet = petType;
	}
	
	public static void SetDefensePet(PetType petType)
	{
		if(petType == Info.defensePet)
			return;
		
		Info.defensePet = petType;
	}

	public static int GetPetOwnedCount
	{
		get
		{
			int ownedCount = 0;
			foreach(KeyValuePair<PetType, SchemaPet> petInfo in Info.completePetInfos)
			{
				// Counts only entries flagged as owned, not every entry in the table.
				if (Info.completePetInfos[petInfo.Key].owned)
				{
					ownedCount++;
				}
			}

			return ownedCount;
		}
	}

	public static bool HasPet(PetType petType)
	{
        // A pet with no entry and a pet whose entry isn't owned both give false.
        SchemaPet pet = GetPet(petType);
		return pet != null && pet.owned;
	}

	public static SchemaPet GetPet(PetType petType)
	{
		SchemaPet pet = null;
		Info.completePetInfos.TryGetValue(petType, out pet);
		return pet;
	}

	public static void SetPetLevel( PetType petType, int level, float xpRatio )
	{
		// The pet must have an entry, because GetPet returns null for a missing one.
		SchemaPet pet = GetPet (petType);
		
		pet.level = level;
		pet.xpRatio = xpRatio;
	}

    public static CharStats GetSummonStats(int level)
    {
        // Summon stats depend only on level and come from the shared summon level progression.
        return TBTable.Info.HeroesAttributes.GetSummonLevelProgression().GetBaseStatSetAtLevel(level);
    }
}
