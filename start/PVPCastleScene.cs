// The PVP castle's part of the scenes the game loads (see GameHost): AdditiveModePVPCastle's castle stage, with its
// gate and door, and the archer garrison's towers (one for each tower a castle can have and the one being built),
// each with its three archer posts, its model for each keep level and the ragdoll a falling archer leaves; the
// tower archer. The castle's PVP parts: the hurry panel's keep rows, the keep row's hurry, the player's honour on the
// HUD and the account stats; the catapult's shot on the map; the treaty offers' icons. No art: the models are blank.
using System.Linq;
using UnityEngine;

public partial class GameHost
{
	private static void PVPCastleBank(GameObject root)
	{
		PVPCastleRoot castle = Stage<PVPCastleRoot>("PVPCastle");
		// The castle's contents stand where the root puts them (15 to the right), the gate first, the towers behind it.
		castle._contentsTransform = Part<Transform>(castle, "Contents");
		castle._gateTargetable = Part<GateTargetable>(castle._contentsTransform, "Gate", typeof(BoxCollider));
		castle._gateTargetable.transform.localPosition = new Vector3(-10f, 0f, 0f);
		ArcherGarrisonManager garrison = castle._archerGarrisonManager = Part<ArcherGarrisonManager>(castle._contentsTransform, "ArcherGarrison");
		garrison._gateDoor = Part<PVPGateDoorContainer>(castle._gateTargetable, "Door");
		garrison._gateDoor._gateLevelInstanceAnchor = garrison._gateDoor.transform;
		garrison._gateDoor._gateLevelPrefabs = Levels(TBTable.Info.WarmasterResearches.Gate.Length, "Gate");
		int towers = TBTable.Info.WarmasterResearches.Tower.Max(row => row.towerQuantity) + 1;
		garrison.towers = Enumerable.Range(0, towers).Select(i =>
		{
			ArcherTower tower = Part<ArcherTower>(castle._contentsTransform, "Tower" + i, typeof(PVPTowerModelContainer));
			tower.transform.localPosition = new Vector3(-9f + 1.5f * i, 0f, 0f);
			tower.archerPositions = Enumerable.Range(0, 3).Select(p => Part<ArcherPosition>(tower, "ArcherPosition" + p)).ToArray();
			for (int p = 0; p < 3; p++) tower.archerPositions[p].transform.localPosition = new Vector3(0.4f * (p - 1), 1.5f, 0f);
			tower.archerRagdoll = Prefab("ArcherRagdoll", typeof(CommonModelArcherGarrison));
			tower.archerRagdoll.GetComponent<CommonModelArcherGarrison>().characterTextureBank = TextureBank();
			Part<Rigidbody>(tower.archerRagdoll.transform, "Root");
			tower._launchParameters = new ArcherRagdollLaunchParameters();
			PVPTowerModelContainer model = tower.GetComponent<PVPTowerModelContainer>();
			model._towerLevelInstanceAnchor = tower.transform;
			model._towerLevelPrefabs = Levels(TBTable.Info.Building.Keep.Length, "Tower");
			return tower;
		}).ToArray();
		// A tower's model falls in two parts, each hidden when its share of the tower's life is gone.
		PVPTowerModel towerModel = ((GameObject)Resources.Load("Tower", typeof(GameObject))).AddComponent<PVPTowerModel>();
		towerModel.parts = Enumerable.Range(0, 2).Select(p => Part<DestructionEffectDisable>(towerModel, "Part" + p)).ToArray();
		garrison.archerPrefab = Character("towerArcher", typeof(TowerArcher), CharType.Archer).GetComponent<TowerArcher>();
		garrison.archerPrefab.modelPrefab = Model("ModelTowerArcher");
		garrison.archerPrefab.gameObject.AddComponent<CommonModelArcherGarrison>().characterTextureBank = TextureBank();
		root.AddComponent<PrefabBankModePVPCastle>().pvpCastleRootPrefab = castle;
	}

	/// <summary>A list of the asset bundle's prefab for each level (a table's rows: the gate's research, the keep's).</summary>
	private static PrefabList Levels(int levels, string asset)
	{
		PrefabList list = ScriptableObject.CreateInstance<PrefabList>();
		Set(list, "prefabs", Enumerable.Repeat(asset, levels).ToArray());
		return list;
	}

	/// <summary>The texture bank of a model's tiers, with no parts (the art is not here).</summary>
	private static CharacterTextureBank TextureBank()
	{
		CharacterTextureBank bank = ScriptableObject.CreateInstance<CharacterTextureBank>();
		bank.texturePartBanks = new System.Collections.Generic.List<CharacterTextureBank.TexturePartBank>();
		return bank;
	}

	/// <summary>The hurry panel's rows of the archers being trained and the catapult being loaded, items of its list.</summary>
	private static void KeepHurryRows(HurryPanel panel)
	{
		UpgradeOngoingHUD archersRow = Assembled<UpgradeArchersOngoing>("upgradeArchersOngoing"), catapultRow = Assembled<UpgradeCatapultOngoing>("upgradeCatapultOngoing");
		archersRow.gameObject.AddComponent<UIListItem>();
		catapultRow.gameObject.AddComponent<UIListItem>();
		Set(panel, "_upgradeArchersOngoingPrefab", archersRow);
		Set(panel, "_upgradeCatapultOngoingPrefab", catapultRow);
	}

	/// <summary>The keep menu row's hurry button, wired to the row's hurry.</summary>
	private static void KeepHurryButton(KeepContent row)
	{
		row.ongoingNode._hurryButton.scriptWithMethodToInvoke = row.ongoingNode;
		row.ongoingNode._hurryButton.methodToInvoke = "HurryClicked";
	}

	/// <summary>The player's honour beside the player's name and level on the castle's HUD.</summary>
	private static void HonorHUDPart(PlayerInfoHUD info)
	{
		Assemble(Part<HonorHUD>(info, "honorHUD"), 1);
	}

	/// <summary>The account stats (level, honour, rank, guild) in the account popup.</summary>
	private static void AccountStats(PlayerAccountPopup account)
	{
		PlayerAccountStats stats = (PlayerAccountStats)Assemble(Part<PlayerAccountStats>(account, "accountStats"), 3);
		stats._guildCrest.gameObject.AddComponent<MeshRenderer>();
		stats._guildCrest._guildCrestData = Crests();
	}

	/// <summary>The catapult's shot on the map: its projectile trails particles (its first child).</summary>
	private static void CatapultShot(BombardAnimation shot)
	{
		shot.projectilePrefab = Prefab("catapultProjectile");
		Part<ParticleSystem>(shot.projectilePrefab.transform, "Trail");
	}

	/// <summary>The treaty popup's offers: the icon under each one's feedback anchor, which fades as the treaty is bought.</summary>
	private static void PeaceTreatyIcons(PeaceTreatyPopup popup)
	{
		foreach (PeaceTreatyPopupButton offer in new[] { popup._short, popup._average, popup._long })
			Part<PackedSprite>(offer._feedbackAnchor, "Icon", typeof(MeshRenderer));
	}
}
