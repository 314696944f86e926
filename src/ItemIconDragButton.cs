/*
 * Makes an item icon a draggable EZ GUI button and turns drag events into drops on DragSlot
 * objects found by a raycast. A click selects the icon, and the collider is switched off after an
 * unhandled drop and back on when the cancel completes.
 */
using UnityEngine;

public class ItemIconDragButton : MonoBehaviour
{
	/// <summary>
	/// Only colliders on layer 20 are hit as drop targets.
	/// </summary>
	private const int dragSlotMask = 1 << 20;
	private ItemIcon itemIcon;
	private UIButton button;
	private bool isDragging;
	
	public void Init(ItemIcon itemIcon)
	{
		this.itemIcon = itemIcon;
	}

	void Awake()
	{
		button = gameObject.AddComponent<UIButton>();
		button.IsDraggable = true;
		button.scriptWithMethodToInvoke = this;
		button.methodToInvoke = "OnClick";
	}
	
	void OnDestroy ()
	{
		button.UseDefaultCancelDragAnim = false;
		button.CancelDrag();
	}
	
	public void SetSize(Vector2 size)
	{
		button.SetSize(size.x, size.y);
		renderer.enabled = false;
	}
	
	public void SetSize(float size)
	{
		button.SetSize(size, size);
		renderer.enabled = false;
	}
	
	private void OnEZDragDrop(EZDragDropParams parms)
	{
		if (parms.evt == EZDragDropEvent.Begin) {
			itemIcon.OnDrag();
			isDragging = true;
		}
		else if (parms.evt == EZDragDropEvent.CancelDone && isDragging) {
			// Casts 10 units along +z from the button's release position to find the slot beneath
			// it.
			Vector3 direction = transform.position;
			RaycastHit hit;
			bool intersection = Physics.Raycast(direction, Vector3.forward, out hit, 10f, dragSlotMask);
			if (intersection) {
				DragSlot dragSlot = hit.collider.GetComponent<DragSlot>();
				if (dragSlot != null) {
					itemIcon.OnDropIntoSlot(parms, dragSlot);
				}
			}
			// An unhandled drop disables the collider until the Cancelled event or OnDisable turns
			// it back on.
			if (parms.dragObj.DropHandled == false) {
				collider.enabled = false;
			}
			isDragging = false;
		}
		else if (parms.evt == EZDragDropEvent.Cancelled) {
			collider.enabled = true;
		}
	}
	
	private void OnClick()
	{
		itemIcon.OnSelect();
	}

	private void OnDisable()
	{
		if (collider != null) {
			collider.enabled = true;
		}
	}
}
