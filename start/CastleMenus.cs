// The home castle's parts that the building menus and the castle's jobs hold in the scenes (see GameHost): the
// menus' list rows (War Master, Tavern, Pet shop, Armory) and the Armory's train popup, the team displays' fourth
// slot (the mercenary or the pet) and the armory's remove buttons, the silver mint's and stone cutter's collector
// (its pile and drops), the builders HUD's hire popup, the construction effect's planks, the hurry panel's row for
// a training hero, and the pets' prefabs. No art: models are blank, with their animation.
using System;
using System.Linq;
using UnityEngine;

public partial class GameHost
{
	/// <summary>The menus' row prefabs (each a list item) and their parts; the fourth slot of the team displays
	/// that show a mercenary or a pet; the armory's row, remove buttons and train popup.</summary>
	private static void MenuContents(PrefabBankManagement menus)
	{
		menus.warmasterPopup.warMasterContent = Assembled<WarMasterContent>("warMasterContent").gameObject;
		menus.tavernPopup.tavernContent = Assembled<TavernContent>("tavernContent").gameObject;
		menus.petshopPopup.petShopContent = Assembled<PetShopContent>("petShopContent").gameObject;
		foreach (GameObject row in new[] { menus.warmasterPopup.warMasterContent, menus.tavernPopup.tavernContent, menus.petshopPopup.petShopContent }) row.AddComponent<UIListItem>();
		// A mercenary's guild crest is drawn by a renderer on its object.
		menus.tavernPopup.tavernContent.GetComponent<TavernContent>()._guildCrest.gameObject.AddComponent<MeshRenderer>();
		// The pet's model stands in its row's container.
		Part<Transform>(Part<Transform>(menus.petshopPopup.petShopContent.transform, "Container"), "3 - PetContainer");
		foreach (TeamDisplayPlus plus in new Component[] { menus.tavernPopup, menus.petshopPopup }.SelectMany(m => m.GetComponentsInChildren<TeamDisplayPlus>(true)))
		{
			plus.buttons = plus.buttons.Concat(new[] { (TeamDisplayButton)Assemble(Part<TeamDisplayButton>(plus, "Button3"), 2) }).ToArray();
			plus.heroesCamera = plus.heroesCamera.Concat(new[] { Part<Camera>(plus, "HeroCamera3", typeof(Camera), typeof(PositionToViewport), typeof(CameraSelection)) }).ToArray();
		}

		ArmoryContent armoryRow = (ArmoryContent)Assemble(Prefab("armoryContent", typeof(UIListItem), typeof(ArmoryContent)).GetComponent<ArmoryContent>(), 3);
		armoryRow._heroCamera.gameObject.AddComponent<PositionToViewport>();
		armoryRow._heroCamera.gameObject.AddComponent<CameraSelection>();
		// The row's parts point back at the row (not at rows of their own).
		armoryRow._trainHeroOngoing._armoryContent = armoryRow;
		armoryRow._lifeBar._content = armoryRow;
		foreach (ArmoryContent nested in armoryRow.GetComponentsInChildren<ArmoryContent>(true).Where(c => c != armoryRow).ToArray()) UnityEngine.Object.DestroyImmediate(nested.gameObject);
		Set(menus.barracksPopup, "armoryContentPrefab", armoryRow);
		ArmoryTeamDisplay armoryTeam = menus.barracksPopup.teamDisplay;
		armoryTeam.xButtons = Enumerable.Range(0, 3).Select(i => Part<UIButton>(armoryTeam, "XButton" + i, typeof(UIButton), typeof(BoxCollider))).ToArray();
		armoryTeam._redArrows = Enumerable.Range(0, 3).Select(i => Part<Transform>(armoryTeam, "RedArrow" + i).gameObject).ToArray();
		ArmoryTrainHeroPopup train = (ArmoryTrainHeroPopup)Assemble(Prefab("trainHeroPopup", typeof(ArmoryTrainHeroPopup), typeof(InOutAnimation)).GetComponent<ArmoryTrainHeroPopup>(), 3);
		train._trainSilverButton.gameObject.AddComponent<UIButton>();
		train._trainGoldButton.gameObject.AddComponent<UIButton>();
		menus.barracksPopup._trainHeroPopupPrafab = train.gameObject;
	}

	/// <summary>The menus' icons: a pet's bonus, a hero's skill.</summary>
	private static void MenuIcons(MenuPrefabBank bank)
	{
		bank.petBonusIcons = Enum.GetValues(typeof(PetType)).Cast<PetType>().Select(t => new MenuPrefabBank.PetBonusIcons { type = t, icon = Prefab("PetBonus" + t, typeof(PackedSprite), typeof(MeshRenderer)) }).ToArray();
		bank._skillIcons = Enum.GetValues(typeof(CharType)).Cast<CharType>().Select(t => new MenuPrefabBank.SkillIcon { type = t, icon = Prefab("SkillIcon" + t, typeof(PackedSprite), typeof(MeshRenderer)) }).ToArray();
	}

	/// <summary>The buildings whose resource is collected by a tap.</summary>
	private static bool Collects(BuildingType type) { return type == BuildingType.Silvermint || type == BuildingType.Stonecutter; }

	/// <summary>A collector's parts: its resource, the pile the drops fall from (its four heaps) and the drop, which
	/// flies to the HUD's icon of the resource.</summary>
	private static void Collector(ResourceCollect collector)
	{
		collector.resourceType = collector.buildingType == BuildingType.Silvermint ? Currency.Silver : Currency.Stone;
		collector.pilePosition = Part<Transform>(collector, "Pile");
		collector.resourceIconName = "IconTarget" + collector.buildingType;
		new GameObject(collector.resourceIconName);
		collector.resourceDrop = Prefab("Drop" + collector.buildingType, typeof(LootDrop), typeof(MeshRenderer));
		ResourcePileManager piles = collector.gameObject.AddComponent<ResourcePileManager>();
		piles.currency = collector.resourceType;
		piles.piles = Enumerable.Range(0, 4).Select(p => Part<Transform>(collector, "Pile" + p).gameObject).ToArray();
	}

	/// <summary>The castle HUD's parts for the castle's jobs: the builders' hire popup (a slot for each of the three
	/// builders, with the builder's clips) and the hurry panel's row for a hero in training.</summary>
	private static void CastleHUDParts(HomeCastleHUD hud)
	{
		BuilderPopup hire = (BuilderPopup)Assemble(Prefab("builderPopup", typeof(BuilderPopup), typeof(InOutAnimation)).GetComponent<BuilderPopup>(), 2);
		Set(hire, "_builderContent", Enumerable.Range(0, 3).Select(i => (BuilderContent)Assemble(Part<BuilderContent>(hire, "BuilderContent" + i), 2)).ToArray());
		hud._buildersHUD._hirePopupPrefab = hire.gameObject;
		UpgradeTrainHeroOngoing trainRow = Assembled<UpgradeTrainHeroOngoing>("upgradeTrainHeroOngoing");
		trainRow.gameObject.AddComponent<UIListItem>();
		Set(hud._hurryPanel, "_upgradeTrainHeroOngoingPrefab", trainRow);
	}

	/// <summary>The planks that bump while a building is under construction.</summary>
	private static void Planks(ConstructionEffectAnimationController effect)
	{
		effect._plankEffect._planks = Enumerable.Range(0, 3).Select(i => Part<Transform>(effect._plankEffect, "Plank" + i).gameObject).ToArray();
	}

	/// <summary>A builder model's clips: idle (its default), building, hired.</summary>
	private static void BuilderClips(Animation model)
	{
		model.clip = new AnimationClip { name = "_builderIdleAnim" };
		foreach (string clip in new[] { "_builderIdleAnim", "_builderBuildingAnim", "_builderHiredAnim" }) model.AddClip(new AnimationClip { name = clip }, clip);
	}

	/// <summary>AdditivePet...: the bank of a pet, whose prefab (with its model) loads from the asset path it names.</summary>
	private static void PetBank(GameObject root, PetType type)
	{
		GameObject prefab = (GameObject)Resources.Load("Pet" + type, typeof(GameObject));
		if (prefab.GetComponent<Pet>() == null)
		{
			Pet pet = prefab.AddComponent<Pet>();
			pet.petType = type;
			pet.modelPrefab = Prefab("ModelPet" + type, typeof(Animation));
		}
		Bank<PrefabBankPet>(root, "petType", type);
		root.GetComponent<PrefabBankPet>().prefabAsset = new ResourcesAsset { _path = "Pet" + type };
	}
}
