/*
 * Handles the display and drag behaviour of one item in the equipment, backpack or warehouse grid.
 * Init parents the icon under a slot anchor and adds an ItemIconDragButton child; each frame, the
 * sprite copies that child's position. OnDropIntoSlot handles a drop reported by the button: it
 * picks the real target slot, swaps the items in CacheTeamInfo, then swaps the icons. The
 * displaced icon glides to the old slot through MoveTo and Update, while this icon snaps into
 * place. Selection changes go to the parent content and to the optional event callbacks.
 */
using System;
using UnityEngine;

public class ItemIcon : MonoBehaviour
{
	/// <summary>
	/// Scale factors per grid, applied both to the sprite and to the drag button's square size.
	/// </summary>
	public static readonly float inventorySize = 0.93f;
	public static readonly float backpackSize = 0.88f;
	public static readonly float warehouseSize = 1.0f;
	private PlayerInventory heroInventory;
    public Item item;
	private SimpleSprite sprite;
	private BaseABContent parent;
	private bool isEquipped;
	private int backpackIndex;
	private ItemIconDragButton dragButton;
	private Size size;
	private bool _isMoving = false;
	/// <summary>
	/// State of a move started by MoveTo: target position, SmoothDamp velocity, starting distance,
	/// and starting and ending scale.
	/// </summary>
	private Vector3 _finalPos;
	private Vector3 _initVel;
	private float _length;
	private float _initSize;
	private float _finalSize;

	public System.Action EventOnDrag;
	public System.Action<ItemIcon> EventOnSelect;
	public System.Action<ItemIcon> EventOnDeselect;

	public enum Size
	{
		Inventory,
		Backpack,
		Warehouse,
	}

	private float GetSizeFloat(Size size) {
		if (size == Size.Inventory) {
			return inventorySize;
		}
		else if (size == Size.Backpack) {
			return backpackSize;
		}
		return warehouseSize;
	}

	public void Init(GameObject spritePrefab, Transform anchor, BaseABContent parent, bool isEquipped, int backpackIndex, int warehouseIndex, Item item, PlayerInventory heroInventory)
	{
		this.heroInventory = heroInventory;
		this.parent = parent;
		this.isEquipped = isEquipped;
		this.backpackIndex = backpackIndex;
		this.item = item;
		size = IconSize;
        
        dragButton = Hierarchy.CreateChildWithComponent<ItemIconDragButton>(gameObject);
        dragButton.Init(this);
        dragButton.gameObject.layer = 14;
        
		transform.parent = anchor;
		// Icons sit 0.1 units toward -z from their slot; UpdatePosition restores this offset.
		transform.localPosition = Vector3.back * 0.1f;
		transform.localScale = Vector3.one;
		sprite = spritePrefab.GetComponent<SimpleSprite>();
		sprite.bleedCompensation = Vector2.one;
		sprite.transform.parent = transform;
		sprite.transform.localPosition = Vector3.zero;
		sprite.transform.localScale = Vector3.one;
		sprite.SetCamera(GUICamera.Instance.camera);
		
		Hierarchy.SetLayerRecursively(sprite.gameObject, CollisionLayers.GUI);
		SetSize(size);
	}

	private DragSlot DragSlot
	{
		get
		{
			return transform.parent.GetComponent<DragSlot>();
		}
	}
	
	public void SetSize(Size size) {
		float s = GetSizeFloat(size);
		SetSize(s);
	}

	private void SetSize(float s) {
		sprite.transform.localScale = Vector3.one * s;
		dragButton.SetSize(sprite.width * s);
	}
	
	private void Update()
	{
		// While the button is dragged, the sprite follows it by copying its local position.
		sprite.transform.localPosition = dragButton.transform.localPosition;
		if (_isMoving) {
			transform.position = Vector3.SmoothDamp(transform.position, _finalPos, ref _initVel, 0.2f, 5, Time.deltaTime);
			// progress is the fraction of the distance still left: 1 at the start and 0 on
			// arrival. Lerp(final, init, progress) therefore moves the scale from _initSize to
			// _finalSize, reaching their average halfway along.
			float progress = (_finalPos - transform.position).magnitude / _length;
			SetSize(Mathf.Lerp(_finalSize, _initSize, progress));
			// Within 0.001 units of the target, the move ends and the icon snaps into its slot.
			if ((_finalPos - transform.position).magnitude < 0.001f) {
				FinishMove();
			}
		}
	}

	public void OnDrag()
	{
		if (EventOnDrag != null) {
			EventOnDrag();
		}
        parent.SelectedItem(item);
    }
	
	public void OnSelect()
	{
		if (EventOnSelect != null) {
			EventOnSelect(this);
		}
        parent.SelectedItem(item);
    }

	public void OnDeselect()
	{
		if (EventOnDeselect != null) {
			EventOnDeselect(this);
		}
        parent.SelectedItem(null);
    }
    
	public void OnDisable()
	{
		// Without this, a move interrupted by disabling would leave the collider off and the icon
		// away from its slot.
		if (_isMoving) {
			dragButton.collider.enabled = true;
			size = IconSize;
            UpdatePosition();
			_isMoving = false;
		}
	}
	
	public void OnDropIntoSlot(EZDragDropParams parms, DragSlot dragSlot)
	{
		DragSlot newSlot = null;
		// An equipped icon dropped on a non-inventory slot is accepted if that slot is empty or
		// holds an item of the same equip slot. Otherwise the item goes to the first empty
		// backpack or warehouse slot, depending on which kind of slot it was dropped on. Dropped
		// on an inventory slot, it stays where it is.
		if (isEquipped) {
			if (dragSlot.isInventory == false) {
				newSlot = (dragSlot.GetItemIcon == null || dragSlot.GetItemIcon.item.slot == item.slot) ? dragSlot : null;
				if (newSlot == null) {
					if (dragSlot.backpackIndex >= 0) {
						Transform t = heroInventory.backpackController.GetEmptySlotPosition();
						if (t != null) {
							newSlot = t.GetComponent<DragSlot>();
						}
					}
					else if (dragSlot.warehouseIndex >= 0) {
						newSlot = heroInventory.warehouseController.GetEmptyDragSlot();
					}
				}
			}
		}
		else if (dragSlot.isInventory) {
			// An unequipped item dropped anywhere on the equipment is routed to the slot for its
			// own equip slot.
			newSlot = heroInventory.inventoryController.GetDragSlotFromEquipSlot(item.slot);
		}
		else {
			newSlot = dragSlot;
		}
		if (newSlot != null) {
			SoundManager.Instance.PlaySoundEffect(newSlot.dropEffect, false);
			// Must run before SwapItemToSlot, because DragSlot reads the icon's current parent,
			// which SwapItemToSlot replaces.
			CacheTeamInfo.SwapItems(parent.type, DragSlot.InventoryOrderIndex, newSlot.InventoryOrderIndex);
			SwapItemToSlot(newSlot);
			RefreshContent(parms);
		}
	}
	
	private Size IconSize
	{
		get
		{
			return backpackIndex >= 0 ? Size.Backpack : isEquipped ? Size.Inventory : Size.Warehouse;
		}
	}
	
	private void SwapItemToSlot(DragSlot dragSlot)
	{
		ItemIcon dragSlotIcon = dragSlot.GetItemIcon;
		if (dragSlotIcon != null) {
			// The displaced icon takes over this icon's old indices and parent, then glides to
			// this icon's position, which still marks the old slot because this icon is reparented
			// only afterwards.
			dragSlotIcon.backpackIndex = this.backpackIndex;
			dragSlotIcon.isEquipped = this.isEquipped;
			dragSlotIcon.transform.parent = transform.parent;
			dragSlotIcon.transform.localScale = Vector3.one;
			dragSlotIcon.MoveTo(transform);
		}
		backpackIndex = dragSlot.backpackIndex;
		isEquipped = dragSlot.isInventory;
		transform.parent = dragSlot.transform;
        transform.localScale = Vector3.one;
		size = IconSize;
        UpdatePosition();
        LevelManager.GetInstance().IsTeamDirty = true;
	}
	
	private void RefreshContent(EZDragDropParams parms)
	{
		parms.dragObj.DropHandled = true;
		parent.Refresh();
		// Unequipped items stay selected after the drop; equipped items clear the selection.
		if (isEquipped == false) {
			OnSelect();
		}
		else {
			OnDeselect();
		}
	}
    
    public void UpdatePosition() {
		transform.localPosition = Vector3.back * 0.1f;
		Transform t = sprite.transform;
        Vector3 v = Vector3.zero;
		dragButton.transform.localPosition = v;
		t.localPosition = v;
        SetSize(IconSize);
    }
    
    public void MoveTo(Transform position) {
        _isMoving = true;
		dragButton.collider.enabled = false;
		// The target is one unit toward -z from the slot; FinishMove restores the normal 0.1
		// offset.
		_finalPos = position.position + Vector3.back;
		_initVel = Vector3.back;
		_length = (_finalPos - transform.position).magnitude;
		// size still holds the value from before the swap, while backpackIndex and isEquipped are
		// already updated. An icon sent to the warehouse therefore starts at 70% of its old scale:
		// from the inventory, 0.93 × 0.7 = 0.651, growing to 1.0.
		_initSize = GetSizeFloat(size) * ((backpackIndex < 0 && !isEquipped) ? 0.7f : 1);
		_finalSize = GetSizeFloat(IconSize);
	}

	public void FinishMove()
	{
		dragButton.collider.enabled = true;
		size = IconSize;
		UpdatePosition();
		_isMoving = false;
	}
}
