/*
 * Holds the client-side snapshot of the player's account: identities, teams, characters, pets,
 * mercenaries, bank balances and limits, buildings, research, tutorial, rewards and ranking
 * tables. FromLoginResponse fills it from a login response through private builders. It also
 * touches shared state: it updates the server clock in TimeUtil, reports storage capacity to
 * CacheMission, and, through CompleteBuildingsInfo, notifies CacheHomeCastle. After login,
 * UpdateBankLimits and UpdateCompleteCharInfos refresh parts of the snapshot.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class CompleteTeamInfo
{
	public string username;
	public string gamecenterId;
	public string gamecenterUsername;
	public string playServicesId;
	public string playServicesUsername;
	public string facebookId;
	public SchemaExchange exchangeRatios;
	/// <summary>
	/// Ranking rates that remain after dropping entries whose title casts to 0; set only in
	/// FromLoginResponse.
	/// </summary>
	public SchemaRankingRates[] categoryRates { get; private set; }
	public SchemaRankingRates[] rankingRates { get; private set; }
	/// <summary>
	/// Sorted ranking rates whose ranking value is below 1.
	/// </summary>
	public SchemaRankingRates[] percentageRankingRates { get; private set; }
	public CharType[] currentTeam;
	public CharType[] defenseTeam;
	public PetType defensePet = PetType.Invalid;
	public Dictionary<CharType, SchemaCharacter> completeCharInfos;
	public Dictionary<Currency, int> bankBalances;
	public Dictionary<Currency, int> bankLimits;
	public Dictionary<Currency, DateTime[]> lastCollectTime;
	public string mercenaryId;
	public string defenseMercenaryId;
	public CharInformation mercenaryInformation;
	public SchemaMercenary[] ownedMercenaries;
	public PetType currentPet;
	public Dictionary<PetType, SchemaPet> completePetInfos;
	public CompleteBuildingsInfo completeBuildingsInfo;
	public CompleteResearchInfo completeResearchInfo;
	public int honor;
	public int playerLevel;
	public float playerXpRatio;
	public int shownPlayerLevel;
	public float shownPlayerXpRatio;
	public CompleteBlacksmithSkills blacksmithSkills;
	public float[] groupCoords;
	public int[] castleCoords;
	public WorldRect worldRect;
	public BuildingUpgradeOngoing buidingOnGoing;
	public int attacksCount;
	public TutorialVersion tutorialVersion;
	public int[] tutorialState;
	public DailyRewardVersion dailyRewardVersion;
	public string spreadsheetVersionABTesting;
	public string spreadsheetVersionABTestingAnalytics;
	public HashSet<CharType> herosRecovered;
	public CompletePurchasedPeaceTreaties peaceTreaty;
	public bool rating;
	public int renamedTimes;
	public DateTime creationDate;
	public string lastActivity;
	public bool starterPackAlreadyUsed;
	/// <summary>
	/// Uses CentralCache.info's creation date and the corrected UTC now, truncated to whole
	/// seconds.
	/// </summary>
	public int SecondsSinceAccountCreation { get { return (int)(TimeUtil.GetCorrectedUTCNow() - CentralCache.info.creationDate).TotalSeconds; } }
	public CharType[] inventoryFullCharacters;
	public SchemaScroll[] scrolls;
	// daily reward
	public bool hasDailyReward;
	public LootBag dailyReward;
	public LootBag DailyReward { get { return dailyReward; } set { dailyReward = value; } }
	public int lastDailyRewardDay;

	public string bannerLink;
	public SchemaGuildLogin guild;
	public int numOfBuilders;

	public CompleteTeamInfo()
	{
		currentTeam = null;
		defenseTeam = null;

		// CharTypeComparer supplies key equality for this dictionary; BuildCompleteCharInfos uses
		// the same comparer.
		completeCharInfos = new Dictionary<CharType, SchemaCharacter>(new CharTypeComparer());
		bankBalances = new Dictionary<Currency, int>();
		bankLimits = new Dictionary<Currency, int>();
		lastCollectTime = new Dictionary<Currency, DateTime[]>();
		currentPet = PetType.Invalid;
		completePetInfos = new Dictionary<PetType, SchemaPet>();
		herosRecovered = new HashSet<CharType>();
	}

	/// <summary>
	/// Stone and silver limits are the Keep's limits plus those of each warehouse above level 0.
	/// For example, a keep stone limit of 1000 and two built warehouses at 500 each give 2000. Gold
	/// is unlimited (int.MaxValue), and the previous dictionary is replaced, not merged.
	/// </summary>
	public void BuildBankLimits(SchemaBuildings buildings)
	{
		// Only the first Keep entry is read, so the array must hold at least one.
		Upgradeable upgradeableKeep = buildings.Keep[0].current;
		SchemaTBTableBuilding.SchemaKeep keepSchema = TBTable.Info.Building.GetBuilding(upgradeableKeep) as SchemaTBTableBuilding.SchemaKeep;
		bankLimits = new Dictionary<Currency, int>();
		bankLimits[Currency.Stone] = keepSchema.storageLimitStone;
		bankLimits[Currency.Silver] = keepSchema.storageLimitSilver;

		for (int i = 0; i < buildings.Warehouse.Length; i++)
		{
			Upgradeable upgradeableWarehouse = buildings.Warehouse[i].current;
			SchemaTBTableBuilding.SchemaWarehouse warehouseSchema = TBTable.Info.Building.GetBuilding(upgradeableWarehouse) as SchemaTBTableBuilding.SchemaWarehouse;
			if (upgradeableWarehouse.level > 0)
			{
				bankLimits[Currency.Stone] += warehouseSchema.storageLimitStone;
				bankLimits[Currency.Silver] += warehouseSchema.storageLimitSilver;
			}
		}
		bankLimits[Currency.Gold] = int.MaxValue;

		// The final stone capacity is reported as the progress for the capacity objective.
		CacheMission.TryReportManagementProgress(bankLimits[Currency.Stone], MissionResources.Objectives.Capacity);
	}


	public void UpdateBankLimits()
	{
		// Rebuilds limits from the buildings currently held by CacheHomeCastle.
		SchemaBuildings buildings = CacheHomeCastle.GetBuildingSpecificInfos();
		BuildBankLimits(buildings);
	}

	public bool HasDailyReward()
	{
		return hasDailyReward;
	}

	/// <summary>
	/// A call made when no reward is available only logs a warning and leaves the state unchanged.
	/// </summary>
	public void RemoveDailyReward()
	{
		if (hasDailyReward)
		{
			hasDailyReward = false;
			dailyReward = null;
		}
		else
		{
			Debug.LogWarning("Cant use daily reward, its not available");
		}
	}

	public static CompleteTeamInfo FromLoginResponse(LoginRequest.LoginResponse loginResponse)
	{
		SchemaLogin login = loginResponse.login;
		SchemaPlayer player = loginResponse.player;

		CompleteTeamInfo teamInfo = new CompleteTeamInfo();

		teamInfo.username = login.username;
		teamInfo.gamecenterUsername = login.gamecenterUsername;
		teamInfo.gamecenterId = login.gamecenterId;
		teamInfo.playServicesUsername = login.playServicesUsername;
		teamInfo.playServicesId = login.playServicesId;
		teamInfo.facebookId = login.facebookId;
		// Character infos must be built first, because both team builders look characters up in
		// them.
		teamInfo.completeCharInfos = BuildCompleteCharInfos(player.completeCharInfos);
		teamInfo.currentTeam = BuildCurrentTeam(teamInfo.completeCharInfos, player.currentTeam);
		// A missing or empty defense team falls back to the attack team's layout.
		teamInfo.defenseTeam = BuildCurrentTeam(teamInfo.completeCharInfos, (player.defenseTeam == null || player.defenseTeam.Length < 1) ? player.currentTeam : player.defenseTeam);
		teamInfo.bankBalances = BuildBankBalances(player.bankBalances);
		// Limits come from the raw player buildings, before CompleteBuildingsInfo is built from
		// the same data two steps below.
		teamInfo.BuildBankLimits(player.buildings);
		teamInfo.lastCollectTime = BuildLastCollectTime(player.lastCollected);
		// Absent mercenary ids become empty strings, so later code need not handle null.
		teamInfo.mercenaryId = player.mercenary != null ? player.mercenary : string.Empty;
		teamInfo.defenseMercenaryId = player.mercenaryDefense != null ? player.mercenaryDefense : string.Empty;
		teamInfo.mercenaryInformation = BuildMercenaryInformation(player.playerMercenaries, player.mercenary);
		teamInfo.ownedMercenaries = player.playerMercenaries;
		teamInfo.completePetInfos = BuildCompletePetInfos(player.playerPets);
		teamInfo.currentPet = GetPetEquippedFromList(player.playerPets, player.pet);
		teamInfo.defensePet = GetPetEquippedFromList(player.playerPets, player.defensePet);
		teamInfo.completeBuildingsInfo = new CompleteBuildingsInfo(player.buildings);
		teamInfo.completeResearchInfo = new CompleteResearchInfo(player.researches);
		teamInfo.honor = player.honor;
		teamInfo.peaceTreaty = BuildPeaceTreatiesInformation(loginResponse.player.peaceTreaties);
		teamInfo.playerLevel = teamInfo.shownPlayerLevel = player.playerLevel.level;
		teamInfo.playerXpRatio = teamInfo.shownPlayerXpRatio = player.playerLevel.xpRatio;
		teamInfo.blacksmithSkills = player.masteryLevel.GetCompleteMastery();
		teamInfo.groupCoords = player.groupCoords;
		teamInfo.castleCoords = new int[] { player.x, player.y };
		teamInfo.exchangeRatios = login.exchange;
		teamInfo.attacksCount = login.attacks;
		teamInfo.creationDate = login.created;
		// team
		teamInfo.tutorialVersion = GameInfo.forceTutorialState ? GameInfo.forcedTutorialVersion : player.tutorialVersion;
		// When GameInfo forces tutorial state, the server's tutorial version and state are both
		// ignored.
		teamInfo.tutorialState = GameInfo.forceTutorialState ? GameInfo.forcedTutorialState : CacheTutorial.GetStateValues(player.tutorialState);
		teamInfo.dailyRewardVersion = player.dailyRewardVersion;
		teamInfo.spreadsheetVersionABTesting = player.spreadsheetABTestingVersion;
		teamInfo.spreadsheetVersionABTestingAnalytics = player.spreadsheetABTestingVersionAnalytics;

		// starter pack		
		teamInfo.starterPackAlreadyUsed = login.starterPackAlreadyUsed;

		// guild
		teamInfo.guild = player.guild;

		// rename
		teamInfo.renamedTimes = player.renamedTimes;

		// daily reward	
		teamInfo.hasDailyReward = login.hasDailyReward;
		teamInfo.lastDailyRewardDay = player.lastDailyRewardDay;

		// scrolls
		teamInfo.scrolls = player.activeScrolls;

		// heroes recovered
		teamInfo.herosRecovered = new HashSet<CharType>();

		teamInfo.lastActivity = loginResponse.player.lastActivity;
		// The server's last-activity timestamp also resets TimeUtil's notion of current server
		// time.
		TimeUtil.UpdateCurrentServerTime(TimeUtil.ParseToDateTime(teamInfo.lastActivity));

		// The array is cloned before sorting, so the response's own array keeps its order.
		teamInfo.rankingRates = loginResponse.rankingRates.Clone() as SchemaRankingRates[];

		Array.Sort(teamInfo.rankingRates, SchemaRankingRates.CompareRankingRates);
		teamInfo.percentageRankingRates = teamInfo.rankingRates.Where(x => x.ranking < 1f).ToArray();

		var listCat = teamInfo.rankingRates.ToList();
		int count = listCat.Count;
		// The loop walks backwards so RemoveAt does not shift unvisited entries; titles [0, 2, 0,
		// 5] leave [2, 5].
		for (int i = count - 1; i >= 0; i--)
			if ((int)listCat[i].title == 0) listCat.RemoveAt(i);
		teamInfo.categoryRates = listCat.ToArray();

		// bannerLink stays null unless the ranking banner is a non-empty string.
		if (loginResponse.banners != null && !string.IsNullOrEmpty(loginResponse.banners.ranking))
		{
			teamInfo.bannerLink = loginResponse.banners.ranking;
		}

		teamInfo.numOfBuilders = player.numOfBuilders;

		return teamInfo;
	}

	/// <summary>
	/// Always returns three slots, each CharType.NotPlayerType unless a matching character id fills it; a
	/// teamIndex of 3 or more throws.
	/// </summary>
	private static CharType[] BuildCurrentTeam(Dictionary<CharType, SchemaCharacter> completeCharInfos, SchemaPlayer.CurrentTeam[] ids)
	{
		List<SchemaCharacter> entryList = new List<SchemaCharacter>(completeCharInfos.Values);
		CharType[] currentTeam = new CharType[] { CharType.NotPlayerType, CharType.NotPlayerType, CharType.NotPlayerType };

		for (var i = 0; i < ids.Length; i++)
		{
			// Entries are matched by the character's _id against completeCharInfoId, and null
			// entries on either side are skipped.
			SchemaCharacter charInfo = entryList.Find(delegate (SchemaCharacter x) { return x != null && ids[i] != null && x._id == ids[i].completeCharInfoId; });
			if (charInfo != null)
				currentTeam[ids[i].teamIndex] = charInfo.charInfo.charType;
		}

		return currentTeam;
	}

	private static Dictionary<PetType, SchemaPet> BuildCompletePetInfos(SchemaPet[] playerPets)
	{
		Dictionary<PetType, SchemaPet> completePetInfos = new Dictionary<PetType, SchemaPet>();
		completePetInfos.Clear();
		// Pets that belong to a set take their constants from the set table, others from the
		// building table. A repeated pet type makes Add throw.
		foreach (SchemaPet pet in playerPets)
		{
			SchemaTBTableBuilding.SchemaPetshop schemaPetConsts = TBTable.Info.Set.IsPetSet(pet.petType)
			                                                      ? TBTable.Info.Set.GetPetConsts(pet.petType)
			                                                      : TBTable.Info.Building.GetPetConsts(pet.petType);

			pet.SetConsts(schemaPetConsts);
			completePetInfos.Add(pet.petType, pet);
		}
		return completePetInfos;
	}

	private static PetType GetPetEquippedFromList(SchemaPet[] playerPets, string petId)
	{
		// Null or empty ids, and ids matching no pet, all give PetType.Invalid.
		if (petId == null || petId == string.Empty)
			return PetType.Invalid;

		foreach (SchemaPet pet in playerPets)
		{
			if (pet._id == petId)
				return pet.petType;
		}
		return PetType.Invalid;
	}

	private static Dictionary<Currency, int> BuildBankBalances(SchemaPlayer.InternalBankBalances bankBalances)
	{
		Dictionary<Currency, int> balances = new Dictionary<Currency, int>();
		balances[Currency.Stone] = bankBalances == null ? 0 : bankBalances.stone;
		balances[Currency.Silver] = bankBalances == null ? 0 : bankBalances.silver;
		balances[Currency.Gold] = bankBalances == null ? 0 : bankBalances.gold;
		return balances;
	}

	private static Dictionary<CharType, SchemaCharacter> BuildCompleteCharInfos(SchemaCharacter[] entries)
	{
		Dictionary<CharType, SchemaCharacter> completeCharInfos = new Dictionary<CharType, SchemaCharacter>(new CharTypeComparer());
		var now = System.DateTime.UtcNow;
		foreach (var entry in entries)
		{
			completeCharInfos[entry.charInfo.charType] = UpdateSchemaCharacter(entry, now);
		}
		return completeCharInfos;
	}

	private static SchemaCharacter UpdateSchemaCharacter(SchemaCharacter serverSchemaCharacter, DateTime updateTime)
	{
		// Every character from the server gets criticalDamage 1 and a restore time of the shared
		// build time.
		serverSchemaCharacter.charInfo.statSet.criticalDamage = 1f;

		serverSchemaCharacter.charInfo.lastRestore = updateTime;

		// If either the inventory or its order array is missing or empty, both are replaced from
		// the locally cached char info, when one exists.
		if (serverSchemaCharacter != null && ((serverSchemaCharacter.charInfo.inventoryOrder == null || serverSchemaCharacter.charInfo.inventoryOrder.Length == 0) || (serverSchemaCharacter.charInfo.inventory == null || serverSchemaCharacter.charInfo.inventory.Length == 0)))
		{
			SchemaCharacter.InternalCharInfo localCharInfo = CacheTeamInfo.GetCharInfo(serverSchemaCharacter.charInfo.charType);

			if (localCharInfo != null)
			{
				serverSchemaCharacter.charInfo.inventoryOrder = localCharInfo.inventoryOrder;
				serverSchemaCharacter.charInfo.inventory = localCharInfo.inventory;
			}
		}

		return serverSchemaCharacter;
	}

	/// <summary>
	/// The incoming inventory replaces the stored one only when the _id matches and the stored
	/// inventory is null or has fewer non-null items. For example, 3 non-null lite items replace 2,
	/// but not 3. A char type absent from completeCharInfos throws KeyNotFoundException.
	/// </summary>
	public void UpdateCompleteCharInfos(SchemaCharacterLite[] liteCharInfos)
	{
		if (completeCharInfos != null && liteCharInfos != null)
		{
			foreach (var liteChar in liteCharInfos)
			{
				var currentEntry = completeCharInfos[liteChar.charInfo.charType];
				if (currentEntry._id == liteChar._id)
				{
					if (currentEntry.charInfo.inventory == null || liteChar.charInfo.inventory.Count(arg => arg != null) > currentEntry.charInfo.inventory.Count(arg => arg != null))
					{
						currentEntry.charInfo.inventory = liteChar.charInfo.inventory;
						currentEntry.charInfo.inventoryOrder = liteChar.charInfo.inventoryOrder;
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the charInfo of the mercenary whose _id equals the equipped id, or null when none
	/// does.
	/// </summary>
	private static CharInformation BuildMercenaryInformation(SchemaMercenary[] playerMercenaries, string mercenaryEquipped)
	{
		foreach (SchemaMercenary mercenary in playerMercenaries)
		{
			if (mercenary._id == mercenaryEquipped)
				return mercenary.charInfo;
		}
		return null;
	}

	private static CompletePurchasedPeaceTreaties BuildPeaceTreatiesInformation(SchemaPurchasedPeaceTreaties sppt)
	{
		CompletePurchasedPeaceTreaties ppt = new CompletePurchasedPeaceTreaties();
		ppt.currentTreaties = new Dictionary<CachePeaceTreaties.PeaceTreatyType, SchemaPurchasedPeaceTreaty>();
		// An expiration of DateTime(0) means no treaty expiration was sent.
		ppt.expiration = new DateTime(0);

		if (sppt != null)
		{
			ppt.clientTime = TimeUtil.GetCorrectedUTCNow();

			if (sppt.expiration != null)
			{
				ppt.expiration = TimeUtil.ParseToDateTime(sppt.expiration);
			}

			for (int i = 0; i < sppt.packages.Length; i++)
			{
				DateTime cooldownExpiration = TimeUtil.ParseToDateTime(sppt.packages[i].cooldownExpiration);

				// Packages whose cooldown is already past are left out.
				if (ppt.clientTime > cooldownExpiration)
				{
					continue;
				}

				// The three fixed package names map to Short, Average and Long. Any other name is
				// ignored, and a second package with the same name makes Add throw.
				if (sppt.packages[i].name == "peaceTreaty1")
				{
					ppt.currentTreaties.Add(CachePeaceTreaties.PeaceTreatyType.Short, sppt.packages[i]);
				}

				if (sppt.packages[i].name == "peaceTreaty2")
				{
					ppt.currentTreaties.Add(CachePeaceTreaties.PeaceTreatyType.Average, sppt.packages[i]);
				}

				if (sppt.packages[i].name == "peaceTreaty3")
				{
					ppt.currentTreaties.Add(CachePeaceTreaties.PeaceTreatyType.Long, sppt.packages[i]);
				}
			}
		}

		return ppt;
	}

	/// <summary>
	/// Only stone and silver collection times are parsed, one DateTime per entry, so the dictionary
	/// has no gold key.
	/// </summary>
	private static Dictionary<Currency, DateTime[]> BuildLastCollectTime(SchemaPlayer.InternalCollectTime lastCollected)
	{
		Dictionary<Currency, DateTime[]> lastCollect = new Dictionary<Currency, DateTime[]>();

		DateTime[] array = new DateTime[lastCollected.stone.Length];
		for (int i = 0; i < lastCollected.stone.Length; i++)
		{
			array[i] = TimeUtil.ParseToDateTime(lastCollected.stone[i]);
		}
		lastCollect[Currency.Stone] = array;

		array = new DateTime[lastCollected.silver.Length];
		for (int i = 0; i < lastCollected.silver.Length; i++)
		{
			array[i] = TimeUtil.ParseToDateTime(lastCollected.silver[i]);
		}
		lastCollect[Currency.Silver] = array;

		return lastCollect;
	}
}
