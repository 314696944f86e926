/*
 * Builds and maintains a character's warehouse grid. Init attaches a DragSlot to every slot
 * transform, numbering them from 0 across all WarehouseSlots groups. It then creates an ItemIcon
 * for each stored item found at character item indices 13 to 36. Icons are placed by finding the
 * slot whose DragSlot carries the matching index. Each frame, Update moves a shared selection
 * frame over the slot that holds the parent's selected item, and Refresh destroys icons whose
 * items the character no longer has.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterContentWarehouse : CharacterContentBase
{
	public WarehouseSlots[] warehouseSlots;
	
	public void Init(BaseABContent parent)
	{
		this.parent = parent;
		this.charType = parent.type;
		// Numbering runs across groups, so if the first group has 8 slots, the first slot of the
		// second group gets index 8.
		int warehouseIndex = 0;
		foreach (WarehouseSlots warehouse in warehouseSlots)
		{
			for (int j = 0; j < warehouse.slots.Length; j++)
			{
				DragSlot dragSlot = warehouse.slots[j].gameObject.AddComponent<DragSlot>();
				dragSlot.Init(false, EquipSlot.Invalid, -1, warehouseIndex, this.itemDropEffect);
				warehouseIndex++;
			}
		}
		
		// 24 matches the count of character item indices 13..36 that CreateWarehouseIcons reads.
		if (warehouseIndex != 24)
		{
			Debug.LogWarning("Wrong number of dragSlots at warehouse!");
		}
		
		CreateWarehouseIcons();
	}
	
	public void UnlockSlots(int countUnlocked)
	{
		for (int i = 0; i < warehouseSlots.Length; i++)
		{
			// Group i gets true as its first flag up to and including countUnlocked, and true as
			// its second flag only below it. With countUnlocked = 2, groups 0 and 1 get (true,
			// true), group 2 gets (true, false), and later groups get (false, false), each with
			// its own cost.
			warehouseSlots[i].SetSlots(i <= countUnlocked, i < countUnlocked, TBTable.Info.Building.GetWarehouseSlotsCost(i));
		}
	}
	
	public void Refresh()
	{
		foreach (WarehouseSlots warehouse in warehouseSlots)
		{
			foreach (Transform t in warehouse.slots)
			{
				var icon = t.GetComponentInChildren<ItemIcon>();
				if (icon != null && !CacheTeamInfo.HasItem(parent.type, icon.item))
				{
					UnityEngine.Object.Destroy(icon.gameObject);
				}
			}
		}
	}
	
	private void OnEnable()
	{
		selectedFrame.gameObject.SetActiveRecursively(false);
	}
	
	private void Update()
	{
		if (parent == null)
		{
			return;
		}
		
		Transform isSelected = null;
		
		if (parent.GetSelectedItem != null)
		{
			foreach (WarehouseSlots warehouse in warehouseSlots)
			{
				// Scanning stops at the first locked group, so items in later groups are never
				// highlighted.
				if (warehouse.IsUnlocked == false)
				{
					break;
				}
				
				foreach (Transform t in warehouse.slots)
				{
					var icon = t.GetComponentInChildren<ItemIcon>();
					if (icon != null && icon.item._id == parent.GetSelectedItem._id)
					{
						isSelected = t;
					}
				}
			}
		}
		
		if (isSelected != null)
		{
			selectedFrame.gameObject.SetActiveRecursively(true);
			selectedFrame.transform.position = isSelected.position + Vector3.back * 0.2f;
		}
		else
		{
			selectedFrame.gameObject.SetActiveRecursively(false);
		}
	}
	
	private void CreateWarehouseIcons()
	{
		SchemaCharacter.InternalCharInfo charInfo = CacheTeamInfo.GetCharInfo(charType);
		for (int x = 13; x <= 36; x++)
		{
			Item item = charInfo.GetItem(x);
			if (item != null)
			{
				CreateWarehouseIcon(item, x);
			}
		}
	}
	
	private void CreateWarehouseIcon(Item item, int slot)
	{
		// Converts the character item index to a warehouse index: item 13 becomes slot 0 and item
		// 36 becomes slot 23.
		slot -= 13;
		GameObject itemSpritePrefab = parent.inventory.itemIconBank.GetIconForItem(item, charType, true, true);
		ItemIcon itemIcon = (new GameObject("ItemIcon")).AddComponent<ItemIcon>();
		PlayerInventory heroInventory = (parent as WarehouseContent).inventory;
		itemIcon.Init(itemSpritePrefab, GetTransformFromIndex(slot), parent, false, -1, slot, item, heroInventory);
	}

	private Transform GetTransformFromIndex(int index)
	{
		foreach (WarehouseSlots warehouse in warehouseSlots)
		{
			for (int j = 0; j < warehouse.slots.Length; j++)
			{
				DragSlot dragSlot = warehouse.slots[j].gameObject.GetComponent<DragSlot>();
				// Relies on Init having added a DragSlot to every slot transform; the method
				// returns null when no slot carries the index.
				if (dragSlot.warehouseIndex == index)
				{
					return warehouse.slots[j];
				}
			}
		}
		return null;
	}

	public DragSlot GetEmptyDragSlot()
	{
		foreach (WarehouseSlots warehouse in warehouseSlots)
		{
			for (int j = 0; j < warehouse.slots.Length; j++)
			{
				DragSlot dragSlot = warehouse.slots[j].GetComponent<DragSlot>();
				// Returns the first slot, in group then slot order, that has no ItemIcon beneath
				// it, or null when every slot has one.
				if (dragSlot != null && dragSlot.GetComponentInChildren<ItemIcon>() == null)
				{
					return dragSlot;
				}
			}
		}
		return null;
	}
	
	public override ItemIcon[] GetAllItemIcons()
	{
		List<ItemIcon> list = new List<ItemIcon>();
		foreach (WarehouseSlots warehouse in warehouseSlots)
		{
			foreach (Transform t in warehouse.slots)
			{
				if (t != null)
				{
					ItemIcon icon = t.GetComponentInChildren<ItemIcon>();
					if (icon != null)
					{
						list.Add(icon);
					}
				}
			}
		}
		return list.ToArray();
	}
}
