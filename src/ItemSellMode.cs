/*
 * Runs sell mode for one character's inventories as a small state machine. In the disabled state
 * only the sell button shows. In the enabled state the confirm and cancel buttons show, and item
 * icon selection toggles numbered sell frames and a running silver total. Selling passes the
 * marked items to CacheTeamInfo.SellItem, raises EventRefreshInventory and falls straight back to
 * disabled. Setup must supply the character type and AddInventory the inventories before
 * confirming, and disabling the component resets it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemSellMode : MonoBehaviour
{
    public enum SellState
    {
        SellModeDisabled,
        SellModeEnabled,
        /// <summary>
        /// Selling is transient: SetState immediately moves on to SellModeDisabled.
        /// </summary>
        Selling
    }

    public UIButton _sellMode;
    public UIButton _sellConfirm;
    public UIButton _sellCancel;
    public SellItemFrame _sellItemFramePrefab;
    public CurrencyField _sellTotalValueLabel;

    /// <summary>
    /// Sum of the costs of the items currently marked, shown as silver.
    /// </summary>
    private int _sellTotalValue;

    private List<SellItemFrame> _sellItemFrames;
    private CharType _charType;

    public Action EventRefreshInventory;
    public Action EventShowSellModeInfo;
    public Action EventHideSellModeInfo;

    SellState _currentState;

    private void Awake()
    {
        _sellItemFrames = new List<SellItemFrame>();
        _currentState = SellState.SellModeDisabled;

        // The buttons call these handlers by method name, so renaming OnSellModePress,
        // OnSellConfirm or OnSellCancel breaks them.
        _sellMode.scriptWithMethodToInvoke = this;
        _sellMode.methodToInvoke = "OnSellModePress";

        _sellConfirm.scriptWithMethodToInvoke = this;
        _sellConfirm.methodToInvoke = "OnSellConfirm";

        _sellCancel.scriptWithMethodToInvoke = this;
        _sellCancel.methodToInvoke = "OnSellCancel";    
    }

    private void Start()
    {
        // Start and OnEnable both reapply the current state so the buttons and label match it.
        SetState(_currentState);
    }

    public void Setup(CharType charType)
    {
        _charType = charType;
    }

	void OnEnable()
	{
        SetState(_currentState);
	}

    void OnDisable()
    {
        // Only the field is set here; the buttons and label follow when OnEnable calls SetState.
        _currentState = SellState.SellModeDisabled;
        // reset sell mode when rehiring
        UnregisterDelegates();
        DestroyAllSellFrames();
    }

    private void LateUpdate()
    {
        switch (_currentState)
        {
            case SellState.SellModeDisabled:
                break;

            case SellState.SellModeEnabled:
            case SellState.Selling:
                // Confirm is enabled only while at least one item is marked, overriding the enable
                // done in SetState on the next LateUpdate.
                if (_sellItemFrames.Count >= 1)
                    _sellConfirm.controlIsEnabled = true;
                else
                    _sellConfirm.controlIsEnabled = false;
                break;
        }
    }
  
    private void SetState(SellState nextState)
    {
        _currentState = nextState;

        switch (_currentState)
        {
            // Removing handlers that were never added is harmless for C# events, so this state can
            // be entered from any state.
            case SellState.SellModeDisabled:
                // Hide Water Frame Sell
                _sellTotalValue = 0;
                _sellTotalValueLabel.SetupForCurrency(Currency.Silver, _sellTotalValue.ToString(), false);

                // Unregister ItemIcon Select Delegates
                UnregisterDelegates();

                // Clear All SellFrames
                DestroyAllSellFrames();

                // Button Setup
                _sellMode.gameObject.SetActiveRecursively(true);
                _sellConfirm.gameObject.SetActiveRecursively(false);
                _sellCancel.gameObject.SetActiveRecursively(false);

                // Set Selection Frame Visibility
                SetSelectionFrameVisibility(true);

                if (EventHideSellModeInfo != null)
                    EventHideSellModeInfo();
                break;

            case SellState.SellModeEnabled:
                // Reset Sell Total Value
                _sellTotalValue = 0;
                _sellTotalValueLabel.SetupForCurrency(Currency.Silver, _sellTotalValue.ToString(), false);

                // Register ItemIcon Select Delegates
                RegisterDelegates();

                // Toggle Button Visibilty
                _sellMode.gameObject.SetActiveRecursively(false);
                _sellConfirm.gameObject.SetActiveRecursively(true);
                _sellCancel.gameObject.SetActiveRecursively(true);

                _sellConfirm.controlIsEnabled = true;
                _sellCancel.controlIsEnabled = true;

                // Set Selection Frame Visibility
                SetSelectionFrameVisibility(false);

                // Show Water Frame Sell
                if (EventShowSellModeInfo != null)
                    EventShowSellModeInfo();
                break;

            case SellState.Selling:

                // Sell Select Items To Cache
                CacheTeamInfo.SellItem(_charType, GetSelectedItems());

                if (EventRefreshInventory != null)
                    EventRefreshInventory();

                // Unregister ItemIcon Select Delegates
                UnregisterDelegates();

                // Clear All SellFrames
                DestroyAllSellFrames();

                SetState(SellState.SellModeDisabled);
                break;
        }
    }

    private Item[] GetSelectedItems()
    {
        List<Item> selectedItems = new List<Item>();

        foreach (SellItemFrame sellItemFrame in _sellItemFrames)
            selectedItems.Add(sellItemFrame.Item);

        return selectedItems.ToArray();        
    }

    private List<ItemIcon> GetAllItemIcons()
    {
        List<ItemIcon> itemIcons = new List<ItemIcon>();

        // Null inventory entries are skipped.
        foreach (CharacterContentBase inventory in _inventories)
        {
            if (inventory != null)
                itemIcons.AddRange(inventory.GetAllItemIcons());
        }           
  
        return itemIcons;
    }

    private void RegisterDelegates()
    {
        List<ItemIcon> itemIcons = GetAllItemIcons();
       
        foreach (ItemIcon itemIcon in itemIcons)
        {
            if (itemIcon != null)
            {
                itemIcon.EventOnSelect += SetSellFrame;
                // Dragging any icon cancels sell mode.
                itemIcon.EventOnDrag += OnSellCancel;
            }
        }
    }

    private void UnregisterDelegates()
    {
        List<ItemIcon> itemIcons = GetAllItemIcons();

        foreach (ItemIcon itemIcon in itemIcons)
        {
            if (itemIcon != null)
            {
                itemIcon.EventOnSelect -= SetSellFrame;
                itemIcon.EventOnDrag -= OnSellCancel;
            }
        }
    }


    public void OnSellModePress()
    {
        SetState(SellState.SellModeEnabled);
    }

    public void OnSellConfirm()
    {
        SetState(SellState.Selling);
    }

    public void OnSellCancel()
    {
        SetState(SellState.SellModeDisabled);
    }

    private void CreateSellFrame(ItemIcon itemIcon)
    {
        // For example, marking items costing 30 and 50 gives 80, and unmarking the 30 leaves 50.
        _sellTotalValue += itemIcon.item.cost;
        _sellTotalValueLabel.SetupForCurrency(Currency.Silver, _sellTotalValue.ToString(), false);

        SellItemFrame sellItemFrame = Instantiate(_sellItemFramePrefab) as SellItemFrame;
        sellItemFrame.Init(itemIcon);
        _sellItemFrames.Add(sellItemFrame);
    }

    private void DestroySellFrame(ItemIcon itemIcon)
    {
        // Clamped so the total never shows a negative value.
        _sellTotalValue = Mathf.Max(0, _sellTotalValue - itemIcon.item.cost);
        _sellTotalValueLabel.SetupForCurrency(Currency.Silver, _sellTotalValue.ToString(), false);

        SellItemFrame sellItemFrame = null;

        // Find SellItemFrame
        foreach (SellItemFrame sellFrame in _sellItemFrames)
        {
            // Frames are matched by item _id; if several match, the last one is removed.
            if (sellFrame.Item._id == itemIcon.item._id)
                sellItemFrame = sellFrame;
        }

        // Destroy SellItemFrame
        if (sellItemFrame != null)
        {
            Destroy(sellItemFrame.gameObject);
            _sellItemFrames.Remove(sellItemFrame);
        }
    }

    private void DestroyAllSellFrames()
    {
        // Null entries are skipped, and the list is cleared afterwards regardless.
        for (int i = _sellItemFrames.Count - 1; i >= 0; --i)
        {
            if (_sellItemFrames[i] != null)
            {
                Destroy(_sellItemFrames[i].gameObject);          
            }
        }

        _sellItemFrames.Clear();
    }

    /// <summary>
    /// Acts as a toggle: a marked item is unmarked, an unmarked one gets a frame, and all frames
    /// are then renumbered.
    /// </summary>
    private void SetSellFrame(ItemIcon itemIcon)
    {
        if (itemIcon != null)
        {
            // Already has SellFrame
            if (SellFrameItemsContains(itemIcon))
                DestroySellFrame(itemIcon);

            // Create SellFrame
            else
            {
                CreateSellFrame(itemIcon);

                if (EventHideSellModeInfo != null)
                    EventHideSellModeInfo();
            }

            // Number SellFrames
            UpdateSellFrameCounter();
        }

    }

    private bool SellFrameItemsContains(ItemIcon itemIcon)
    {
        foreach (SellItemFrame sellItemFrame in _sellItemFrames)
        {
            if (sellItemFrame.Item._id == itemIcon.item._id)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Numbers the frames 1..n in list order, so removing the second of three leaves 1 and 2.
    /// </summary>
    private void UpdateSellFrameCounter()
    {
        int count = 0;

        foreach (SellItemFrame sellItemFrame in _sellItemFrames)
        {
            if (sellItemFrame != null)
            {
                count++;
                sellItemFrame.SetCounter(count);
            }
        }
    }

    /// <summary>
    /// Appends the inventory only if that same reference is not already present, building a new
    /// array each time.
    /// </summary>
    public void AddInventory(CharacterContentBase inventory)
    {
        List<CharacterContentBase> inventories = new List<CharacterContentBase>(_inventories);

        bool contains = false;
        foreach (CharacterContentBase i in _inventories)
        {
            if(i == inventory)
            {
                contains = true;
                break;
            }
        }

        if (!contains)
            inventories.Add(inventory);

        _inventories = inventories.ToArray();
    }

    /// <summary>
    /// Selection frames are hidden while sell mode is on and shown again when it is off.
    /// </summary>
    private void SetSelectionFrameVisibility(bool visible)
    {
        foreach (CharacterContentBase inventory in _inventories)
        {
            if (inventory != null)
                inventory.SetSelectedFrameVisibility(visible);
        }         
    }

    public CharacterContentBase[] _inventories;
}
