// The items' parts of the castle's menus (see GameHost): the blacksmith's and the warehouse's hero panels with the
// hero's inventory (equipped slots, backpack, sell mode), the blacksmith's anvil, the warehouse's slot groups.
// No art: sprites are blank, animations have their clips with no frames.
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
			group._unlockButtonPrefab = Assembled<SlotLock>("_unlockButtonPrefab");
			group._unlockButtonPrefab.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { name = "unlock" }, "unlock");
			group._unlockButtonPrefab._effect.particleSystems = new ParticleSystem[0];
			group._lockedPrefab = Prefab("_lockedPrefab");
			return group;
		}).ToArray();
		menus.warehousePopup.warehouseContent = warehouse.gameObject;

		foreach (BaseABContent content in new BaseABContent[] { smith, warehouse })
		{
			Part<Transform>(content, "Inventory");
			content.inventoryPrefab = Inventory();
			Drawn(content);
		}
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
		inventory.inventoryController.inventorySlots = Parts<Transform>(inventory.inventoryController, "inventorySlot", 5);
		inventory.backpackController.backpackSlots = Parts<Transform>(inventory.backpackController, "backpackSlot", 8);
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
}
