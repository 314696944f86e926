/*
 * One hero's warehouse page. Init links the inventory, backpack and warehouse controllers to this
 * content and routes sell-mode refreshes to the parent's RefreshAfterSell. The sell-mode event
 * accessors forward to the ItemSellMode found during Init, so subscribers must attach after Init.
 * Slot purchases go to the listener, and CanUnlock checks whether the next slots are affordable.
 */
using System;
using UnityEngine;

public class WarehouseContent : BaseABContent
{
	public CharacterContentWarehouse warehouseController;
	private WarehouseListener listener;
	private ItemSellMode _itemSellMode;
	private TeamDisplay _teamDisplay;

	public bool IsUnlocking
	{
		get;
		set;
	}

	/// <summary>
	/// Forwards to the ItemSellMode fetched in Init; subscribing before Init dereferences a null
	/// field.
	/// </summary>
	public event System.Action EventShowSellModeInfo
	{
		add
		{
			this._itemSellMode.EventShowSellModeInfo += value;
		}
		remove
		{
			this._itemSellMode.EventShowSellModeInfo -= value;
		}
	}

	public event System.Action EventHideSellModeInfo
	{
		add
		{
			this._itemSellMode.EventHideSellModeInfo += value;
		}
		remove
		{
			this._itemSellMode.EventHideSellModeInfo -= value;
		}
	}

	public void Init(BaseInterfaceListener parent, WarehouseListener listener, CharType type, GameObject model, TeamDisplay teamDisplay)
	{
		this.parent = parent;
		this.type = type;
		this.Model = model;
		this.listener = listener;
		this._teamDisplay = teamDisplay;
		this.SetWarehouseDescription();
		this.inventory.Init(this);
		this._itemSellMode = this.inventory.gameObject.GetComponent<ItemSellMode>();
		this._itemSellMode.AddInventory(this.warehouseController);
		this._itemSellMode.Setup(type);
		// After a sale, ItemSellMode asks the parent to refresh and reset the selection and
		// description.
		this._itemSellMode.EventRefreshInventory += new System.Action(parent.RefreshAfterSell);
		this.inventory.inventoryController.Init(this);
		this.inventory.backpackController.Init(this);
		this.inventory.warehouseController = this.warehouseController;
		this.warehouseController.Init(this);
		this.Refresh();
	}

	public override void Refresh()
	{
		// Parent menu refreshes first, then the team display entry for this hero, then each
		// inventory panel.
		this.parent.Refresh();
		this._teamDisplay.RefreshHero(this.type);
		this.inventory.inventoryController.Refresh();
		this.inventory.backpackController.Refresh();
		this.warehouseController.Refresh();
	}

	public void RefreshInventoryCamera()
	{
		// Aims the inventory camera at this hero's model using the inventory offset.
		CharCameraOffset.AimCameraAtCharacter(this.inventory.heroCamera.GetComponent<PositionToViewport>(), this.Model, this.type, CameraOffsetType.Inventory);
	}

	public void BuySlots()
	{
		// The listener runs the gold check and the server request, so this may end in a shortage
		// popup.
		this.listener.UnlockSlots();
	}

	public void SetWarehouseDescription()
	{
		this.SetDescription(CharInformation.GetCharDescription(this.type));
	}

	public bool CanUnlock()
	{
		int warehouseSlotsCount = CacheTeamInfo.GetWarehouseSlotsCount(this.type);
		Price cost = new Price(Currency.Gold, TBTable.Info.Building.GetWarehouseSlotsCost(warehouseSlotsCount));
		CurrencyAmount currencyAmount = CacheTeamInfo.AmountMissingToPay(cost);
		// A null missing amount means the player has enough gold for the next slots.
		return currencyAmount == null;
	}
}
