/*
 * Drives the warehouse menu. Start waits for the central cache and reloads the warehouse from the
 * server if the inventory is flagged dirty. It then loads additive scenes, builds one
 * WarehouseContent per main and defense hero, and selects the first occupied party slot. Only the
 * selected hero's content stays active. The button index is tracked separately per team. Contents
 * forward sell-mode events here to show or hide the sell info box. Slot purchases run through
 * RequestUnlockSlots, which checks gold, sends the request and unlocks the new slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuWarehouseController : MenuBaseController, BaseInterfaceListener, DescriptionAreaTarget, TeamDisplayListener, WarehouseListener
{
	public DescriptionArea descriptionArea;
	public TeamDisplay teamDisplay;
	public CharControllerMenuContainer charControllerMenuContainer;
	public GameObject warehouseContent;
	public InOutAnimation _itemSellModeBox;
	private Dictionary<CharType, WarehouseContent> contents;
	private WarehouseContent selectedContent;
	private int _mainTeamSelectedIndex;
	private int _defenseTeamSelectedIndex;
	/// <summary>
	/// Shown in place of the hero's own description until that description changes or the current
	/// hero button is pressed again; see GetDescription.
	/// </summary>
	private Description tempDescription = MenuBaseController.GetMenuDescription(BuildingType.Warehouse);
	private Description lastDescription;
	private bool _unlocking;

	/// <summary>
	/// Reads or writes the index of whichever team the display currently shows, so switching teams
	/// brings back that team's last selection.
	/// </summary>
	private int SelectedIndex
	{
		get
		{
			if (this.teamDisplay.IsMainTeamSelected)
			{
				return this._mainTeamSelectedIndex;
			}
			return this._defenseTeamSelectedIndex;
		}
		set
		{
			if (this.teamDisplay.IsMainTeamSelected)
			{
				this._mainTeamSelectedIndex = value;
			}
			else
			{
				this._defenseTeamSelectedIndex = value;
			}
		}
	}

	private IEnumerator Start()
	{
		this.Init(BuildingTypeUtil.GetName(BuildingType.Warehouse));
		this.descriptionArea.Init(this);
		while (!CentralCache.HasLoaded())
		{
			yield return null;
		}
		// The dirty flag is cleared once the request completes, without checking whether it
		// succeeded.
		if (CacheTeamInfo.InventoryDirty)
		{
			LoadWarehouseRequest request = new LoadWarehouseRequest();
			RequestQueue.Instance.Add(request);
			yield return base.StartCoroutine(request.WaitForCompletion());
			CacheTeamInfo.InventoryDirty = false;
		}
		yield return base.StartCoroutine(this.LoadAdditiveScenes());
		CharType[] heroes = CacheTeamInfo.GetMainAndDefenseHeroes();
		this.charControllerMenuContainer.Init(heroes, false);
		this.contents = new Dictionary<CharType, WarehouseContent>();
		for (int i = 0; i < heroes.Length; i++)
		{
			WarehouseContent content = this.CreateContent(heroes[i]);
			if (content != null)
			{
				this.contents.Add(heroes[i], content);
				// Every content except the first has SetAnimations called on its one-time
				// animations.
				if (i > 0)
				{
					OneTimeAnimation[] otas = content.GetComponentsInChildren<OneTimeAnimation>();
					foreach (OneTimeAnimation ota in otas)
					{
						ota.SetAnimations();
					}
				}
			}
		}
		heroes = CacheTeamInfo.GetPartyMembers();
		// FindIndex gives the first occupied slot, or -1 when every slot is NotPlayerType;
		// ChangeTeam then skips switching content.
		this._mainTeamSelectedIndex = Array.FindIndex(heroes, (CharType hero) => hero != CharType.NotPlayerType);
		this._defenseTeamSelectedIndex = Array.FindIndex(CacheTeamInfo.GetDefensePartyMembers(), (CharType hero) => hero != CharType.NotPlayerType);
		this.teamDisplay.Init(this.charControllerMenuContainer, heroes, CacheTeamInfo.GetDefensePartyMembers(), this);
		this.teamDisplay.SetButtonSelection(this._mainTeamSelectedIndex);
		this.InitFinished();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		base.StopAllCoroutines();
		// contents stays null if the menu is destroyed before Start reaches its creation.
		if (this.contents != null)
		{
			foreach (KeyValuePair<CharType, WarehouseContent> entry in this.contents)
			{
				if (entry.Value != null)
				{
					if (entry.Value.gameObject != null)
					{
						UnityEngine.Object.Destroy(entry.Value.gameObject);
					}
				}
			}
		}
	}

	private WarehouseContent CreateContent(CharType type)
	{
		WarehouseContent content = null;
		if (type != CharType.NotPlayerType)
		{
			// Keeps the prefab's x and y but takes the menu's depth before parenting under it.
			GameObject contentObject = UnityEngine.Object.Instantiate(this.warehouseContent) as GameObject;
			contentObject.transform.position = new Vector3(contentObject.transform.position.x, contentObject.transform.position.y, base.transform.position.z);
			contentObject.transform.parent = base.transform;
			content = contentObject.GetComponent<WarehouseContent>();
			content.Init(this, this, type, this.charControllerMenuContainer.GetCharacterByType(type), this.teamDisplay);
			content.EventShowSellModeInfo += new System.Action(this.OnShowSellModeInfo);
			content.EventHideSellModeInfo += new System.Action(this.OnHideSellModeInfo);
			// Slots the hero already owns are unlocked at creation so the grid matches the cached
			// count.
			int warehouseSlotsCount = CacheTeamInfo.GetWarehouseSlotsCount(type);
			content.warehouseController.UnlockSlots(warehouseSlotsCount);
		}
		return content;
	}

	private void SetBSContent(CharType hero)
	{
		if (hero == CharType.NotPlayerType)
		{
			return;
		}
		foreach (KeyValuePair<CharType, WarehouseContent> entry in this.contents)
		{
			// With nothing selected yet, every content is toggled so that only the hero's stays
			// active. Once a content is selected, choosing the same hero again skips the toggling.
			if (this.selectedContent == null)
			{
				entry.Value.gameObject.SetActiveRecursively(entry.Value.type == hero);
			}
			else if (this.selectedContent.type != hero)
			{
				entry.Value.gameObject.SetActiveRecursively(entry.Value.type == hero);
			}
		}
		// The hero must have a content built in Start; the dictionary indexer throws for a missing
		// key.
		this.selectedContent = this.contents[hero];
		this.selectedContent.RefreshInventoryCamera();
	}

	public override void Show()
	{
		this.selectedContent.RefreshInventoryCamera();
	}

	public void HeroButtonPressed(int buttonIndex)
	{
		if (this._unlocking)
		{
			return;
		}
		// Pressing the already selected button, or an empty slot, drops the temporary description
		// and shows the hero's warehouse description instead.
		if (buttonIndex != this.SelectedIndex && this.teamDisplay.CurrentTeam[buttonIndex] != CharType.NotPlayerType)
		{
			this.SetBSContent(this.teamDisplay.CurrentTeam[buttonIndex]);
			this.teamDisplay.SetButtonSelection(buttonIndex);
			this.SelectedIndex = buttonIndex;
		}
		else
		{
			this.tempDescription = null;
			this.selectedContent.SetWarehouseDescription();
		}
	}

	public void ChangeTeam()
	{
		if (this.SelectedIndex >= 0)
		{
			this.SetBSContent(this.teamDisplay.CurrentTeam[this.SelectedIndex]);
		}
		this.teamDisplay.SetButtonSelection(this.SelectedIndex);
	}

	public void WillScrollToIndex(int scrollIndex)
	{
	}

	public void ScrollIndexUpdate(int scrollIndex)
	{
		this.teamDisplay.SetButtonSelection(scrollIndex);
		this.SelectedIndex = scrollIndex;
		// Unlike HeroButtonPressed, this only retargets selectedContent and does not toggle which
		// content is active.
		this.selectedContent = this.contents[this.teamDisplay.GetHeroAtButton(scrollIndex)];
	}

	public void Refresh()
	{
		base.MenuRefresh();
	}

	public Description GetDescription()
	{
		// The content's description is null when no content is selected yet.
		Description description = (!(this.selectedContent != null)) ? null : this.selectedContent.GetDescription();
		// lastDescription latches the first non-null description seen. While the content keeps
		// returning that value, or null, the temporary description wins. As soon as a different
		// description appears, tempDescription is cleared and never returns.
		if (this.lastDescription == null)
		{
			this.lastDescription = description;
		}
		if ((description == this.lastDescription || description == null) && this.tempDescription != null)
		{
			description = this.tempDescription;
		}
		else
		{
			this.tempDescription = null;
		}
		return description;
	}

	public void DescriptionButtonClicked()
	{
	}

	public void RefreshAfterSell()
	{
		this.selectedContent.Refresh();
		this.selectedContent.SelectedItem(null);
		this.selectedContent.SetDescription(null);
		this.selectedContent.SetWarehouseDescription();
	}

	public Item GetSelectedItem()
	{
		return (!(this.selectedContent != null)) ? null : this.selectedContent.GetSelectedItem;
	}

	public CharInformation GetCharInformation()
	{
		return CacheTeamInfo.GetCharInformationForHero(this.selectedContent.type);
	}

	private void OnShowSellModeInfo()
	{
		this.selectedContent.SelectedItem(null);
		this.selectedContent.SetDescription(null);
		this.selectedContent.SetWarehouseDescription();
		if (!this._itemSellModeBox.InPlayed)
		{
			this._itemSellModeBox.PlayInAnimation(0f);
		}
	}

	private void OnHideSellModeInfo()
	{
		if (this._itemSellModeBox.InPlayed)
		{
			this._itemSellModeBox.PlayOutAnimation(0f);
		}
	}

	public void UnlockSlots()
	{
		// The coroutine itself refuses to start a second purchase while _unlocking is set.
		base.StartCoroutine(this.RequestUnlockSlots());
	}

	private IEnumerator RequestUnlockSlots()
	{
		if (this._unlocking)
		{
			yield break;
		}
		this._unlocking = true;
		this.selectedContent.IsUnlocking = true;
		int count = CacheTeamInfo.GetWarehouseSlotsCount(this.selectedContent.type);
		// The gold cost depends on how many slots the hero already has.
		Price price = new Price(Currency.Gold, TBTable.Info.Building.GetWarehouseSlotsCost(count));
		CurrencyAmount missing = CacheTeamInfo.AmountMissingToPay(price);
		// A non-null missing amount means the player cannot pay. A popup opens and the flags are
		// cleared at once, so nothing is sent.
		if (missing != null)
		{
			NotEnoughResourcesPopup popup = UnityEngine.Object.Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
			popup.Init(missing, null, AnalyticsLogger.GoldSpentEvents.Other);
			this._unlocking = false;
			this.selectedContent.IsUnlocking = false;
		}
		else
		{
			UnlockWarehouseSlotsRequest request = new UnlockWarehouseSlotsRequest(this.selectedContent.type, price.amount);
			RequestQueue.Instance.Add(request);
			yield return base.StartCoroutine(request.WaitForCompletion());
			// Gold is deducted locally only on success, and the slot count is read again after the
			// request rather than reused.
			if (request.WasSuccessful())
			{
				CacheTeamInfo.Pay(price, false);
				count = CacheTeamInfo.GetWarehouseSlotsCount(this.selectedContent.type);
				this.selectedContent.warehouseController.UnlockSlots(count);
				// Holding _unlocking for 1.2 s keeps hero buttons ignored and slot buttons
				// disabled (WarehouseSlots reads IsUnlocking) while the unlock plays.
				yield return new WaitForSeconds(1.2f);
			}
			this._unlocking = false;
			this.selectedContent.IsUnlocking = false;
		}
		yield break;
	}
}
