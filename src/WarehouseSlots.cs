/*
 * Shows the lock state of one group of warehouse slots. SetSlots stores whether the group is
 * buyable, whether it is unlocked and its price, then reapplies the state through OnEnable, which
 * Unity also calls when the object is re-enabled. A buyable locked group gets a SlotLock button
 * that calls the parent's BuySlots. A group that is neither buyable nor unlocked gets a plain lock
 * marker. When a group becomes unlocked, the button plays its unlock and is dropped. Slot
 * colliders are enabled only once unlocked. Update disables the button while the parent is
 * unlocking.
 */
using TellMeMore.com;
using System;
using UnityEngine;

public class WarehouseSlots : MonoBehaviour
{
	public SlotLock _unlockButtonPrefab;
	public GameObject _lockedPrefab;
	public Transform[] slots;
	public WarehouseContent _parent;
	private bool _isUnlockable;
	private bool _unlocked;
	private SlotLock _unlockButton;
	private GameObject _locked;
	private int _price;
	private bool init;
	private readonly Vector3 assetPivot = new Vector3(0.58f, -0.17f, -0.1f);

	public bool IsUnlocked
	{
		get
		{
			return this._unlocked;
		}
	}

	public void SetSlots(bool isUnlockable, bool isUnlocked, int price)
	{
		this._isUnlockable = isUnlockable;
		this._unlocked = isUnlocked;
		this._price = price;
		this.init = true;
		this.OnEnable();
	}

	/// <summary>
	/// Purchase feedback appears only when affordable; the parent is called either way, and its
	/// listener shows the shortage popup.
	/// </summary>
	private void BuySlots()
	{
		if (this._parent.CanUnlock())
		{
			PrefabBank.Instance.ShowPurchaseFeedback(this._unlockButton._unlockButton.transform.position);
		}
		this._parent.BuySlots();
	}

	private void Update()
	{
		if (this._parent != null)
		{
			if (this._unlockButton != null)
			{
				if (this._unlockButton._unlockButton != null)
				{
					// Re-evaluated every frame so the button stays inactive for the whole unlock
					// request and its pause.
					this._unlockButton._unlockButton.controlIsEnabled = !this._parent.IsUnlocking;
				}
			}
		}
	}

	private void OnEnable()
	{
		// Before SetSlots runs, there is no state to show.
		if (!this.init)
		{
			return;
		}
		if (this._isUnlockable && !this._unlocked)
		{
			if (this._unlockButton == null)
			{
				this._unlockButton = (UnityEngine.Object.Instantiate(this._unlockButtonPrefab) as SlotLock);
				// The callback is found by method name, which is how the private BuySlots is
				// reached.
				this._unlockButton.SetButton(this, "BuySlots", this._price);
				this._unlockButton.gameObject.transform.parent = base.transform;
				this._unlockButton.gameObject.transform.localPosition = this.assetPivot;
				this._unlockButton.gameObject.transform.localScale = Vector3.one;
				// The new button matches this object's active state so it doesn't appear on a
				// hidden page.
				this._unlockButton.gameObject.SetActiveRecursively(base.gameObject.active);
			}
		}
		else if (this._unlockButton != null && this._unlocked)
		{
			this._unlockButton.Unlock();
			// Cleared so a later OnEnable doesn't unlock again; SlotLock destroys its own object
			// after the animation.
			this._unlockButton = null;
		}
		if (this._locked == null && !this._isUnlockable && !this._unlocked)
		{
			this._locked = (UnityEngine.Object.Instantiate(this._lockedPrefab) as GameObject);
			this._locked.transform.parent = base.transform;
			this._locked.transform.localPosition = this.assetPivot;
			this._locked.SetActiveRecursively(base.gameObject.active);
		}
		else if (this._locked != null && this._isUnlockable && !this._unlocked)
		{
			// The group has become buyable, so the plain lock marker gives way to the unlock
			// button.
			UnityEngine.Object.Destroy(this._locked);
		}
		Transform[] array = this.slots;
		for (int i = 0; i < array.Length; i++)
		{
			Transform transform = array[i];
			if (transform.GetComponent<Collider>() != null)
			{
				// Locked slots have their colliders off.
				transform.GetComponent<Collider>().enabled = this._unlocked;
			}
		}
	}
}
