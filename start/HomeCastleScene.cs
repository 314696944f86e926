// The home castle's parts of the scenes the game loads (see GameHost): the castle prefab with a building for
// each of the player's building types (as many floors as the server's data gives it), the balloon to the world
// map, the guild war winners' banner and the builders' spawn points; the herald and builder prefabs; the
// castle's HUD and its building buttons; the builders' looks. No art: models are blank, with their animation.
using System;
using System.Linq;
using UnityEngine;

public partial class GameHost
{
	private static readonly BuildingType[] CastleRow = { BuildingType.Petshop, BuildingType.Warmaster, BuildingType.Stonecutter, BuildingType.Silvermint,
		BuildingType.Armory, BuildingType.Keep, BuildingType.Blacksmith, BuildingType.Tavern, BuildingType.Warehouse, BuildingType.Bazaar };

	private static void HomeCastleBank(GameObject root)
	{
		PrefabBankModeHomeCastle bank = root.AddComponent<PrefabBankModeHomeCastle>();
		HomeCastleRoot castle = Stage<HomeCastleRoot>("HomeCastle");
		castle._balloon = Part<WorldMapBoard>(castle, "Balloon", typeof(BoxCollider));
		// At the castle's right end, where a walk to the right stops and the camera with it, inside the band a tap counts in.
		castle._balloon.transform.localPosition = new Vector3(16.25f, 0f, 0f);
		GuildWarWinnersButton winners = Part<GuildWarWinnersButton>(castle, "GuildWarWinners");
		winners.transform.localPosition = new Vector3(-13f, 0f, 0f);
		ConstructionEffectAnimationController effect = Assembled<ConstructionEffectAnimationController>("constructionEffect");
		effect._constructionAnimation.clip = new AnimationClip { name = "construction" };
		Planks(effect);
		for (int i = 0; i < CastleRow.Length; i++)
		{
			BuildingType type = CastleRow[i];
			BuildingBasicInfo info = CacheHomeCastle.GetBuildingBasicInfo(type);
			int floors = info == null ? 0 : info.floors.Length;
			Building building = Part<Building>(castle, type.ToString(), Collects(type) ? typeof(ResourceCollect) : floors > 1 ? typeof(MultipleFloorBuilding) : typeof(SingleFloorBuilding));
			building.buildingType = type;
			if (building is ResourceCollect) Collector((ResourceCollect)building);
			building.sceneToExitTo = type.ToString();
			Part<BoxCollider>(building, "Button");
			// A building with no floors (the bazaar) has no base floor either.
			building.extraBaseFloor = floors == 0 ? None<BuildingBaseFloorController>() : (BuildingBaseFloorController)Assemble(Part<BuildingBaseFloorController>(building, "BaseFloor"), 1);
			building.floors = Enumerable.Range(0, floors).Select(f => (BuildingFloorController)Assemble(Part<BuildingFloorController>(building, "Floor" + f), 1)).ToArray();
			// Each floor's buttons hang above the building, clear of the building's own button.
			for (int f = 0; f < floors; f++)
			{
				building.floors[f]._constructionEffectPrefab = effect;
				building.floors[f]._upgradeButtonAnchor.localPosition = building.floors[f]._buildButtonAnchor.localPosition = new Vector3(0f, 2f + f, 0f);
			}
			if (floors > 0) building.extraBaseFloor._constructionEffectPrefab = effect;
			// Placed once its parts are in (a part keeps its place in the world when it is hung on).
			building.transform.localPosition = new Vector3(-12f + 3f * i, 0f, 0f);
		}
		BuilderSpawnPointsManager spawns = Part<BuilderSpawnPointsManager>(castle, "BuilderSpawnPoints");
		spawns._spawnPoints = Enum.GetValues(typeof(BuilderIdleAnimationType)).Cast<BuilderIdleAnimationType>().Select((type, i) =>
		{
			BuilderSpawnPoint point = Part<BuilderSpawnPoint>(spawns, "SpawnPoint" + type);
			point._animationType = type;
			point.transform.localPosition = new Vector3(-10.5f + 6f * i, 0f, 0f);
			return point;
		}).ToArray();
		bank.homeCastleRootPrefab = castle;
		HomeCastleHUD hud = bank.homeCastleHUDPrefab = Assembled<HomeCastleHUD>("homeCastleHUD");
		foreach (Animation transition in new[] { hud.goldTransition, hud.silverTransition, hud.stoneTransition }) transition.clip = new AnimationClip { name = transition.name };
		hud.currencyHUDs = new[] { Currency.Gold, Currency.Silver, Currency.Stone }.Select(currency =>
		{
			CurrencyHUD bar = (CurrencyHUD)Assemble(Part<CurrencyHUD>(hud, currency + "HUD"), 2);
			bar.currency = currency;
			return bar;
		}).ToArray();
		// The peace HUD opens the bank's treaty popup; its own reference to one is left empty.
		UnityEngine.Object.DestroyImmediate(hud.peaceHUD.peaceTreatyPopup.gameObject);
		CastleHUDParts(hud);
		hud._hurryPanel.GetComponentInChildren<UIScrollList>().gameObject.AddComponent<BoxCollider>();
		// The hurry panel's rows, items of its list.
		UpgradeOngoingHUD buildingRow = Assembled<UpgradeBuildingOngoing>("upgradeBuildingOngoing"), researchRow = Assembled<UpgradeResearchOngoing>("upgradeResearchOngoing");
		buildingRow.gameObject.AddComponent<UIListItem>();
		researchRow.gameObject.AddComponent<UIListItem>();
		Set(hud._hurryPanel, "_upgradeBuildingOngoingPrefab", buildingRow);
		Set(hud._hurryPanel, "_upgradeResearchOngoingPrefab", researchRow);
		KeepHurryRows(hud._hurryPanel);
		HonorHUDPart(hud.playerInfoHUD);
		bank.upgradeBuildingButtonPrefab = BuildingButton("upgradeBuildingButton");
		bank.buildBuildingButtonPrefab = BuildingButton("buildBuildingButton");
		bank.constructBuildingButtonPrefab = BuildingButton("constructBuildingButton");
		// The castle's popups, each with its parts (the chest offers show the chest's contents).
		foreach (System.Reflection.FieldInfo f in typeof(PrefabBankModeHomeCastle).GetFields().Where(f => f.GetValue(bank) == null))
		{
			GameObject popup = Prefab(f.Name, f.FieldType);
			if (f.FieldType == typeof(StarterChestOfferPopup) || f.FieldType == typeof(DailyRewardPopup)) ChestPreview(popup);
			f.SetValue(bank, Assemble(popup.GetComponent(f.FieldType), 3));
		}
		// The starter chest offer's black frame is drawn (a quad).
		bank.staterChestOfferPopupPrefab._blackFrame.AddComponent<MeshRenderer>();
		// The upgrade popup's description lines: a text, and a bar with its icons.
		bank.upgradeBuildingPopupPrefab.descriptionLabelPrefab = Prefab("descriptionLabel", typeof(SpriteText), typeof(MeshRenderer)).GetComponent<SpriteText>();
		bank.upgradeBuildingPopupPrefab.descriptionBarPrefab = Assembled<UpgradeBuildingPopupBar>("descriptionBar");
		PeaceTreatyIcons(bank.peaceTreatyPopupPrefab);
		SeasonWinners(winners, bank.endSeasonPopup);
		BannerBank(root);
		DailyRewardParts(bank.dailyRewardPopupPrefab);
	}

	/// <summary>The castle's building menus and popups, each with its parts; a team display has a button and a
	/// camera for each of the team's three heroes.</summary>
	private static void Menus(PrefabBankManagement menus)
	{
		foreach (System.Reflection.FieldInfo f in typeof(PrefabBankManagement).GetFields().Where(f => typeof(Component).IsAssignableFrom(f.FieldType)))
		{
			Component menu = Assemble(Prefab(f.Name, f.FieldType).GetComponent(f.FieldType), 3);
			f.SetValue(menus, menu);
			foreach (TeamDisplay team in menu.GetComponentsInChildren<TeamDisplay>(true))
			{
				team.buttons = Enumerable.Range(0, 3).Select(i => (TeamDisplayButton)Assemble(Part<TeamDisplayButton>(team, "Button" + i, typeof(UIButton)), 2)).ToArray();
				team.heroesCamera = Enumerable.Range(0, 3).Select(i => Part<Camera>(team, "HeroCamera" + i, typeof(Camera), typeof(PositionToViewport), typeof(CameraSelection))).ToArray();
			}
		}
		ShopCards(menus);
		// A menu's list rows are list items.
		menus.keepPopup.keepContent = Assembled<KeepContent>("keepContent").gameObject;
		menus.keepPopup.keepContent.AddComponent<UIListItem>();
		menus.warmasterPopup.warMasterContent = Assembled<WarMasterContent>("warMasterContent").gameObject;
		menus.warmasterPopup.warMasterContent.AddComponent<UIListItem>();
		KeepHurryButton(menus.keepPopup.keepContent.GetComponent<KeepContent>());
		AccountStats(menus.playerAccountPopup);
		AccountFacebook(menus.playerAccountPopup);
		menus.accountConflictPopup._warningPopup._popupDescription = ConflictWarning;
		MenuContents(menus);
		ItemMenus(menus);
		BazaarParts(menus.bazaarPopup);
	}

	/// <summary>The Battle scene's bank's parts that the castle's popups show.</summary>
	private static void CastleParts(PrefabBank bank)
	{
		bank.trainHeroUpgradeInfo = Prefab("trainHeroUpgradeInfo", typeof(PackedSprite), typeof(MeshRenderer));
	}

	/// <summary>The icon bank's icons of the castle's buildings and their upgrades, pets and heroes: one for each.</summary>
	private static void BuildingIcons(IconBankManager icons)
	{
		Func<string, GameObject> icon = name => Prefab("Icon" + name, typeof(PackedSprite), typeof(MeshRenderer));
		Func<Type, IconBankManager.IconList[]> lists = type => Enum.GetNames(type).Select(name => new IconBankManager.IconList { icons = new[] { icon(name) } }).ToArray();
		icons._buildingIcons = lists(typeof(BuildingType));
		icons._researchIcons = lists(typeof(WarmasterResearch));
		icons._keepUpgradeIcons = Enum.GetNames(typeof(KeepUpgradeIcon)).Select(icon).ToArray();
		icons._petIcons = Enum.GetNames(typeof(PetType)).Select(icon).ToArray();
		icons._petSpriteIcons = Enum.GetNames(typeof(PetType)).Select(name => icon("Sprite" + name)).ToArray();
		icons._characterIcons = Enum.GetNames(typeof(CharType)).Select(icon).ToArray();
	}

	/// <summary>The list of a chest's contents: a frame for each rarity, and the labelled slot each icon goes in.</summary>
	private static void ChestPreview(GameObject popup)
	{
		ChestItemsPreview preview = (ChestItemsPreview)Assemble(popup.AddComponent<ChestItemsPreview>(), 3);
		Set(preview._itemIconBank, "_itemFrames", Enum.GetValues(typeof(ItemRarity)).Cast<ItemRarity>()
			.Select(rarity => new ItemRarityFrame { _type = rarity, _icon = Prefab("Frame" + rarity, typeof(MeshRenderer)) }).ToArray());
		preview._iconPreviewPrefab = Prefab("IconPreview");
		Part<SpriteText>(preview._iconPreviewPrefab.transform, "IconTitleLabel", typeof(MeshRenderer));
	}

	/// <summary>A building's button: its label, its icons (drawn) and its EZ GUI button (touched through its collider).</summary>
	private static UpgradeBuildingButton BuildingButton(string name)
	{
		UpgradeBuildingButton button = Assembled<UpgradeBuildingButton>(name);
		button.buildIcon.AddComponent<MeshRenderer>();
		button.upgradeIcon.AddComponent<MeshRenderer>();
		button.uiButton.gameObject.AddComponent<BoxCollider>();
		return button;
	}

	private static void HeraldBank(GameObject root)
	{
		HeraldController herald = Prefab("Herald", typeof(HeraldController), typeof(AudioSource)).GetComponent<HeraldController>();
		herald.modelPrefab = Prefab("ModelHerald", typeof(Animation));
		herald.animationController = Part<HeraldAnimationController>(herald, "AnimationController");
		herald.missionBubble = Part<Transform>(herald, "MissionBubble").gameObject;
		herald.bellSoundEmitter = herald.GetComponent<AudioSource>();
		// Beside its building (the Tavern), clear of the building's button.
		herald._anchorOffsetX = 1.5f;
		root.AddComponent<PrefabBankHerald>().prefab = herald;
	}

	/// <summary>AdditiveBuilderLincoln, AdditiveBuilderAbraham: a builder with his model, one skin.</summary>
	private static void BuilderBank(GameObject root, string scene)
	{
		BuilderController builder = Prefab("Builder", typeof(BuilderController)).GetComponent<BuilderController>();
		builder.modelPrefab = Prefab("BuilderModel" + scene.Substring("AdditiveBuilder".Length), typeof(BuilderSkin), typeof(Animation));
		Set(builder.modelPrefab.GetComponent<BuilderSkin>(), "_builderSkins", new[] { new BuilderSkin.BuilderSkinData() });
		BuilderClips(builder.modelPrefab.GetComponent<Animation>());
		root.AddComponent<PrefabBankBuilder>().prefab = builder;
	}

	/// <summary>The builders' names and looks, by builder index (as many as the table's builders).</summary>
	private static BuilderData Builders()
	{
		BuilderData data = ScriptableObject.CreateInstance<BuilderData>();
		Set(data, "_builders", Enumerable.Range(0, 3).Select(i =>
		{
			BuilderData.BuilderCfg cfg = new BuilderData.BuilderCfg();
			Set(cfg, "_name", "Builder " + (i + 1));
			Set(cfg, "_skinType", (BuilderSkin.SkinType)(i % 2));
			return cfg;
		}).ToArray());
		return data;
	}
}
