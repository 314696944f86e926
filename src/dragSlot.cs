/*
 * Makes a GameObject a drop slot for an equipment, backpack or warehouse position: Init sets its
 * fields and collider, and InventoryOrderIndex maps the position to one flat index.
 */
using UnityEngine;

public class DragSlot : MonoBehaviour
{
	public bool isInventory;

	public EquipSlot equipSlot;

	public int backpackIndex;

	public int warehouseIndex;

	public AudioClip dropEffect;

	public void Init(bool isInventory, EquipSlot equipSlot, int backpackIndex, int warehouseIndex, AudioClip dropEffect)
	{
		this.isInventory = isInventory;
		this.equipSlot = equipSlot;
		this.backpackIndex = backpackIndex;
		this.warehouseIndex = warehouseIndex;
		this.dropEffect = dropEffect;
		base.gameObject.layer = 20;
		BoxCollider boxCollider = base.gameObject.AddComponent<BoxCollider>();
		PackedSprite packedSprite = base.gameObject.GetComponent<PackedSprite>();
		// With no sprite the collider is a fixed square, larger for inventory slots; otherwise it
		// takes the sprite's width and height with zero depth.
		if (packedSprite == null)
		{
			if (isInventory)
			{
				boxCollider.size = new Vector3(0.44f, 0.44f, 0f);
			}
			else
			{
				boxCollider.size = new Vector3(0.32f, 0.32f, 0f);
			}
		}
		else
		{
			boxCollider.size = new Vector3(packedSprite.width, packedSprite.height);
		}
	}

	public ItemIcon GetItemIcon
	{
		get
		{
			return GetComponentInChildren<ItemIcon>();
		}
	}

	public int InventoryOrderIndex
	{
		get
		{
			if (isInventory)
			{
				return CacheTeamInfo.GetServerSlotOrder(equipSlot);
			}
			// Checked in order: backpack 2 gives 7 and warehouse 0 gives 13; -1 means neither
			// index applies.
			if (backpackIndex >= 0)
			{
				return backpackIndex + 5;
			}
			if (warehouseIndex >= 0)
			{
				return warehouseIndex + 13;
			}
			return -1;
		}
	}
}
