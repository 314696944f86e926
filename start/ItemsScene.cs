// The items' parts of the castle's menus (see GameHost): the blacksmith's and the warehouse's hero panels with the
// hero's inventory (equipped slots, backpack, sell mode), the blacksmith's anvil, the warehouse's slot groups; the
// bazaar's rows, its lottery board and its ceremony; the daily reward popup's days, grab button, end message and
// lottery; the scrolls' icons. No art: sprites are blank, animations have their clips with no frames.
using System;
using System.Linq;
using UnityEngine;

public partial class GameHost
{
	/// <summary>The hero panels the blacksmith and the warehouse instantiate, each with its inventory.</summary>
	private static void ItemMenus(PrefabBankManagement menus)
	{
		BlacksmithContent smith = Assembled<BlacksmithContent>("blacksmithContent");
		smith.categoryButtons = Parts<UIButton>(smith, "categoryButtons", 5);
		smith.categoryLabels = Parts<SpriteText>(smith, "categoryLabels", 5);
		// The anvil: its sprite, its hammering clip and its sparks.
		smith.craftingPrefab = Prefab("crafting", typeof(Animation), typeof(VisualEffect));
		smith.craftingPrefab.animation.AddClip(new AnimationClip { name = "crafting" }, "crafting");
		Part<PackedSprite>(smith.craftingPrefab.transform, "Anvil", typeof(MeshRenderer));
		smith._blacksmithEffects._rarityEffects = Enum.GetValues(typeof(ItemRarity)).Cast<ItemRarity>()
			.Select(r => new BlacksmithEffects.RarityVisualEffect { _type = r, _rarityEffect = Effect("RarityEffect" + r) }).ToArray();
		foreach (GameObject flash in new[] { smith._blacksmithEffects._levelUpCard, smith._blacksmithEffects._levelUpButton }) flash.AddComponent<Animation>();
		menus.blacksmithPopup.blacksmithContent = smith.gameObject;

		WarehouseContent warehouse = Assembled<WarehouseContent>("warehouseContent");
		// Four groups of six slots, each bought as one.
		warehouse.warehouseController.warehouseSlots = Enumerable.Range(0, 4).Select(i =>
		{
			WarehouseSlots group = (WarehouseSlots)Assemble(Part<WarehouseSlots>(warehouse.warehouseController, "warehouseSlots" + i), 1);
			group._parent = warehouse;
			group.slots = Parts<Transform>(group, "slot", 6);
			for (int j = 0; j < 6; j++) group.slots[j].localPosition = new Vector3(1.5f + 0.5f * j, 0.5f - 0.5f * i, 0f);
			group._unlockButtonPrefab = Assembled<SlotLock>("_unlockButtonPrefab");
			group._unlockButtonPrefab.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { name = "unlock" }, "unlock");
			group._unlockButtonPrefab._effect.particleSystems = new ParticleSystem[0];
			group._lockedPrefab = Prefab("_lockedPrefab");
			return group;
		}).ToArray();
		menus.warehousePopup.warehouseContent = warehouse.gameObject;

		// Their description areas tell of an item too (its stats, its set); the blacksmith's of a craft.
		menus.blacksmithPopup.descriptionArea = ItemsDescription<DescriptionTabBlacksmith>(menus.blacksmithPopup.descriptionArea);
		menus.warehousePopup.descriptionArea = ItemsDescription<DescriptionItemsArea>(menus.warehousePopup.descriptionArea);
		foreach (BaseABContent content in new BaseABContent[] { smith, warehouse })
		{
			Part<Transform>(content, "Inventory");
			content.inventoryPrefab = Inventory();
			Drawn(content);
		}
	}

	/// <summary>A menu's description area that tells of items, in place of the plain one.</summary>
	private static T ItemsDescription<T>(DescriptionArea plain) where T : DescriptionItemsArea
	{
		T area = Part<T>(plain.transform.parent, plain.name);
		UnityEngine.Object.DestroyImmediate(plain.gameObject);
		Assemble(area, 2);
		area._itemSetInfoButton.gameObject.AddComponent<BoxCollider>();
		Drawn(area);
		return area;
	}

	/// <summary>Every part of a prefab is drawn (its art is a sprite): each gets a renderer where it has none.</summary>
	private static void Drawn(Component prefab)
	{
		foreach (Transform part in prefab.GetComponentsInChildren<Transform>(true).Where(t => t.GetComponent<Renderer>() == null)) part.gameObject.AddComponent<MeshRenderer>();
	}

	/// <summary>A hero's inventory: his five equipped slots, the eight of his backpack, his stats and the sell mode.</summary>
	private static GameObject Inventory()
	{
		// The equipped slots and the backpack are on the inventory's own object, awake before its sell mode.
		PlayerInventory inventory = Prefab("inventory", typeof(PlayerInventory), typeof(CharacterContentInventory), typeof(CharacterContentBackpack)).GetComponent<PlayerInventory>();
		inventory.inventoryController = (CharacterContentInventory)Assemble(inventory.GetComponent<CharacterContentInventory>(), 2);
		inventory.backpackController = (CharacterContentBackpack)Assemble(inventory.GetComponent<CharacterContentBackpack>(), 2);
		Assemble(inventory, 3);
		// The equipped slots in a row, the backpack's two rows of four below, apart (an item is dropped on a slot).
		inventory.inventoryController.inventorySlots = Parts<Transform>(inventory.inventoryController, "inventorySlot", 5);
		inventory.backpackController.backpackSlots = Parts<Transform>(inventory.backpackController, "backpackSlot", 8);
		for (int i = 0; i < 8; i++)
		{
			if (i < 5) inventory.inventoryController.inventorySlots[i].localPosition = new Vector3(-1f + 0.5f * i, 0.5f, 0f);
			inventory.backpackController.backpackSlots[i].localPosition = new Vector3(-1f + 0.5f * (i % 4), -0.5f * (1 + i / 4), 0f);
		}
		inventory.heroCamera.gameObject.AddComponent<PositionToViewport>();
		inventory._colors = new[] { Color.red, Color.white, Color.green, Color.white };
		ItemIcons(inventory.itemIconBank);
		ItemSellMode sell = (ItemSellMode)Assemble(inventory.gameObject.AddComponent<ItemSellMode>(), 2);
		sell._sellItemFramePrefab = Assembled<SellItemFrame>("sellItemFrame");
		sell._inventories = new CharacterContentBase[] { inventory.inventoryController, inventory.backpackController };
		Drawn(inventory);
		return inventory.gameObject;
	}

	/// <summary>Parts of a prefab held in an array: children carrying T (and the others given), each with its parts.</summary>
	private static T[] Parts<T>(Component prefab, string name, int count, params Type[] scripts) where T : Component
	{
		if (typeof(SpriteRoot).IsAssignableFrom(typeof(T)) || typeof(SpriteText).IsAssignableFrom(typeof(T))) scripts = scripts.Concat(new[] { typeof(MeshRenderer) }).ToArray();
		return Enumerable.Range(0, count).Select(i => (T)Assemble(Part<T>(prefab, name + i, scripts), 2)).ToArray();
	}

	/// <summary>The bazaar's rows (list items), its lottery's card board and the ceremony's parts: a chest model and
	/// background for each chest, the items' places and each rarity's effect, the end message.</summary>
	private static void BazaarParts(MenuBazaarController bazaar)
	{
		bazaar._bazaarContentPrefab = Assembled<BazaarContent>("bazaarContent").gameObject;
		bazaar._bazaarContentPrefab.AddComponent<UIListItem>();
		// A gift chest's look for each purchase that gives one.
		bazaar._bazaarContentPrefab.GetComponent<BazaarContent>()._bazaarIconBank._guildVaultChests = Enumerable.Range(1, 6).Select(i => new ResourcesAsset { _path = "GuildVaultChest" + i }).ToArray();
		bazaar._lotteryPrefab = CardBoard();
		// A used scroll's effect on its row: its clip and its particles.
		bazaar._scrollFeedback = Prefab("scrollFeedback", typeof(Animation), typeof(VisualEffect));
		bazaar._scrollFeedback.animation.AddClip(new AnimationClip { name = "scrollFeedback" }, "scrollFeedback");
		BazaarCeremony ceremony = bazaar._bazaarCerimonyController;
		ceremony.gameObject.AddComponent<Animation>();
		ceremony.gameObject.AddComponent<BoxCollider>();
		ceremony._whiteFlash.gameObject.AddComponent<AnimationEventListener>();
		ceremony._whiteFlash.clip = new AnimationClip { name = "whiteFlash" };
		ceremony._startAnimationClip = new AnimationClip { name = "ceremonyStart" };
		ceremony._endAnimationClip = new AnimationClip { name = "ceremonyEnd" };
		ceremony._cerimonyContainers = ceremony._giftCerimonyContainers = Enum.GetValues(typeof(BazaarAsset)).Cast<BazaarAsset>().Select(type =>
		{
			GameObject model = (GameObject)Resources.Load("CeremonyContainer" + type, typeof(GameObject));
			if (model.GetComponent<LootContainerModel>() == null) Assemble(model.AddComponent<Animation>().gameObject.AddComponent<LootContainerModel>(), 1);
			return new BazaarCeremony.CerimonyContainers { _type = type, _modelAsset = new ResourcesAsset { _path = "CeremonyContainer" + type }, _background = Prefab("CeremonyBackground" + type) };
		}).ToArray();
		ceremony._endMessagePrefab = EndMessage("endMessage").gameObject;
		BazaarCerimonyContentPack items = ceremony._contentItemPainel;
		items._cerimonyContent.gameObject.AddComponent<Animation>();
		items._cerimonyContent._rarityFx = Enum.GetValues(typeof(ItemRarity)).Cast<ItemRarity>()
			.Select(r => new BazaarCerimonyContent.ContentRarityFx { _rarity = r, _particle = Prefab("RarityFx" + r) }).ToArray();
		items._itemAnchors = Parts<Transform>(items, "ItemAnchor", 5);
		ItemIcons(items._itemIconBank);
		ceremony._contentScrollPanel._scrollAnchors = Parts<Transform>(ceremony._contentScrollPanel, "ScrollAnchor", 5);
		ceremony._contentScrollPanel._scrollContent.gameObject.AddComponent<Animation>();
	}

	/// <summary>The message that ends a ceremony: its animation, the loot's containers and the items' icons.</summary>
	private static BazaarCerimonyEndMessage EndMessage(string name)
	{
		BazaarCerimonyEndMessage message = Assembled<BazaarCerimonyEndMessage>(name);
		message.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = name };
		ItemIcons(message._itemIcons);
		LootContainers(message._lootContainerBank);
		Part<SpriteText>(message._lootDetailsPanel._lootLabel, "Text", typeof(MeshRenderer));
		return message;
	}

	/// <summary>The daily reward popup: a day's card, the grab button and check, the end message, the lottery's board,
	/// the days' places, the assistant's animations.</summary>
	private static void DailyRewardParts(DailyRewardPopup daily)
	{
		daily.gameObject.AddComponent<Animation>();
		InOut(daily.gameObject);
		InOut(daily._mainDailyContent.gameObject);
		daily._contentPrefab = Assembled<DailyPrizesContent>("dailyContent").gameObject;
		InOut(daily._contentPrefab);
		DailyPrizesContentButton grab = Assembled<DailyPrizesContentButton>("grabCheck");
		grab._grabButton.gameObject.AddComponent<BoxCollider>();
		InOut(grab.gameObject);
		daily._grabCheckPrefab = grab.gameObject;
		daily._ceremonyPrefab = EndMessage("dailyEndMessage").gameObject;
		daily._lotteryPrefab = CardBoard().gameObject;
		daily._contentAnchors = Parts<Transform>(daily, "ContentAnchor", 7);
		daily._iconScales = new[] { 1f, 1f, 1f, 1f, 1f };
		Animation assistant = daily._gameAssistent.AddComponent<Animation>();
		foreach (string clip in new[] { "teleport_in_positive", "idle_positive" }) assistant.AddClip(new AnimationClip { name = clip }, clip);
		daily._blackFrame.AddComponent<MeshRenderer>();
		LootContainers(daily._lootContainerBank);
		ItemIcons(daily._itemIconBank);
	}

	/// <summary>An object that comes in and goes out with its two clips.</summary>
	private static void InOut(GameObject go)
	{
		if (go.GetComponent<Animation>() == null) go.AddComponent<Animation>();
		InOutAnimation inOut = go.GetComponent<InOutAnimation>() ?? go.AddComponent<InOutAnimation>();
		inOut._inAnimation = new AnimationClip { name = "in" };
		inOut._outAnimation = new AnimationClip { name = "out" };
	}

	/// <summary>The scrolls' icons and their feedback icons (one for each scroll and kind), and the pets' sprites, which a
	/// set's bonus shows.</summary>
	private static void ScrollIcons(IconBankManager icons)
	{
		Func<string, IconBankManager.IconList[]> lists = name => Enum.GetNames(typeof(ScrollAsset)).Select(scroll => new IconBankManager.IconList
			{ icons = Enum.GetNames(typeof(ScrollType)).Select(type => Prefab(name + scroll + type, typeof(PackedSprite))).ToArray() }).ToArray();
		icons._scrollIcons = lists("Icon");
		icons._scrollFeedbacks = lists("Feedback");
		icons._petSpriteIcons = Enum.GetNames(typeof(PetType)).Select(pet => Prefab("PetSprite" + pet, typeof(PackedSprite))).ToArray();
	}
}
