/*
 * Runs the blacksmith menu: one BlacksmithContent per main and defense hero, a team display for
 * picking the hero, a description area, and crafting bookkeeping for analytics. Start is a
 * coroutine that waits for the central cache, reloads the warehouse if it is flagged dirty and
 * loads scenes. It then builds the contents and the team display before calling InitFinished. Hero
 * switching goes through SetBSContent, which activates one content and sets selectedContent; most
 * later calls read selectedContent, so they expect a hero to have been selected. Craft totals and
 * counts build up over the session and are logged on close if anything was spent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuBlacksmithController : MenuBaseController, BlacksmithContentListener, BaseInterfaceListener, DescriptionAreaTarget, TeamDisplayListener
{
    /// <summary>
    /// Reads and writes the selected button index of whichever team the display currently shows, so
    /// the main and defense teams each keep their own selection.
    /// </summary>
    private int SelectedIndex
    {
        get
        {
            if(teamDisplay.IsMainTeamSelected)
            {
                return _mainTeamSelectedIndex;
            }
            return _defenseTeamSelectedIndex;
        }
        set
        {
            if(teamDisplay.IsMainTeamSelected)
            {
                _mainTeamSelectedIndex = value;
            }
            else
            {
                _defenseTeamSelectedIndex = value;
            }
        }
    }

    public BaseInterfaceController controller;

    public DescriptionArea descriptionArea;
    public TeamDisplay    teamDisplay;

    private int craftsDone;
    /// <summary>
    /// Once this many crafts have succeeded in this menu, every content is switched to accelerated
    /// animation.
    /// </summary>
    public int craftsNeededToAccelerateAnimation = 2;

    public CharControllerMenuContainer charControllerMenuContainer;

    public GameObject blacksmithContent;
    private Dictionary<CharType, BlacksmithContent> contents;
    private BlacksmithContent selectedContent;

    public InOutAnimation _itemSellModeBox;

    private int _goldSpent;
    private int _silverSpent;
    /// <summary>
    /// Craft counts per item slot, indexed by (int)request.Slot, so the slot must be 0 to 4.
    /// </summary>
    private int[] _goldCraftCount = new int[5];
    private int[] _silverCraftCount = new int[5];
    /// <summary>
    /// Craft counts per team button position, indexed by the team display's selected index, so 0 to
    /// 2.
    /// </summary>
    private int[] _teamGoldCraftCount = new int[3];
    private int[] _teamSilverCraftCount = new int[3];
    private int _mainTeamSelectedIndex;
    /// <summary>
    /// Set by Array.FindIndex, so it is -1 when that team has no hero.
    /// </summary>
    private int _defenseTeamSelectedIndex;
    private Description lastDescription;
    /// <summary>
    /// Menu-level description that GetDescription shows until a content offers a different one;
    /// cleared after that.
    /// </summary>
    private Description tempDescription = GetMenuDescription(BuildingType.Blacksmith);

    private IEnumerator Start()
    {
        Init(BuildingTypeUtil.GetName(BuildingType.Blacksmith));
        descriptionArea.Init(this);

        // Everything below reads cached team data, so wait frame by frame until the central cache
        // reports loaded.
        while(!CentralCache.HasLoaded())
        {
            yield return null;
        }

        CacheCrafting.SetDirty();
        CacheCrafting.WaitForCraftingExpectations();

        // need to reload inventory or the items got a wrong type (e.g. a pickaxe instead of a wooden spiked hammer)
        if(CacheTeamInfo.InventoryDirty)
        {
            LoadWarehouseRequest request = new LoadWarehouseRequest();
            RequestQueue.Instance.Add(request);

            yield return StartCoroutine(request.WaitForCompletion());

            CacheTeamInfo.InventoryDirty = false;
        }

        yield return StartCoroutine(LoadAdditiveScenes());

        CharType[] heroes = CacheTeamInfo.GetMainAndDefenseHeroes();

        charControllerMenuContainer.Init(heroes, false);

        contents = new Dictionary<CharType, BlacksmithContent>();
        // NotPlayerType entries yield no content and are skipped; Dictionary.Add throws on a
        // repeated key, so the hero list must not repeat a type.
        for(int i = 0; i < heroes.Length; i++)
        {
            BlacksmithContent content = CreateContent(heroes[i]);
            if(content != null)
            {
                contents.Add(heroes[i], content);

                // Contents after the first have SetAnimations called on their one-time animations;
                // the first keeps them as created.
                if(i > 0)
                {
                    OneTimeAnimation[] otas = content.GetComponentsInChildren<OneTimeAnimation>();

                    foreach(OneTimeAnimation ota in otas)
                    {
                        ota.SetAnimations();
                    }
                }
            }
        }

        heroes = CacheTeamInfo.GetPartyMembers();
        // Each team's initial selection is its first position holding a real hero.
        _mainTeamSelectedIndex     = Array.FindIndex(heroes,                       obj => obj != CharType.NotPlayerType);
        _defenseTeamSelectedIndex  = Array.FindIndex(CacheTeamInfo.GetDefensePartyMembers(), obj => obj != CharType.NotPlayerType);
        teamDisplay.Init(charControllerMenuContainer, heroes, CacheTeamInfo.GetDefensePartyMembers(), this);
        // Start selects the main team's button but does not call SetBSContent itself.
        teamDisplay.SetButtonSelection(_mainTeamSelectedIndex);

        InitFinished();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        StopAllCoroutines();

        if(contents != null)
        {
            foreach(KeyValuePair<CharType, BlacksmithContent> dict in contents)
            {
                // Content objects are parented here, but they are also destroyed explicitly,
                // skipping any that are already gone.
                if(dict.Value != null && dict.Value.gameObject != null)
                {
                    Destroy(dict.Value.gameObject);
                }
            }
        }
    }

    private void SetBSContent(CharType hero)
    {
        if(hero == CharType.NotPlayerType)
        {
            return;
        }
        // With no current content, or with a different current hero, only the new hero's content
        // is left active; reselecting the current hero leaves active states alone.
        foreach(KeyValuePair<CharType, BlacksmithContent> dict in contents)
        {
            if(selectedContent == null)
            {
                dict.Value.gameObject.SetActiveRecursively(dict.Value.type == hero);
            }
            else if(selectedContent.type != hero)
            {
                dict.Value.gameObject.SetActiveRecursively(dict.Value.type == hero);
            }
        }
        // Throws if the hero has no content, for example a hero missing from the main and defense
        // lists.
        selectedContent = contents[hero];
        selectedContent.RefreshInventoryCamera();
    }

    private BlacksmithContent CreateContent(CharType type)
    {
        BlacksmithContent content = null;
        if(type != CharType.NotPlayerType)
        {
            GameObject content_GO = Instantiate(blacksmithContent) as GameObject;
            // Keeps the prefab's x and y but takes this controller's z.
            content_GO.transform.position = new Vector3(content_GO.transform.position.x, content_GO.transform.position.y, transform.position.z);
            content_GO.transform.parent = transform;

            content = content_GO.GetComponent<BlacksmithContent>();
            content.Init(this, this, type, charControllerMenuContainer.GetCharacterByType(type), teamDisplay);
            content.EventShowSellModeInfo += OnShowSellModeInfo;
            content.EventHideSellModeInfo += OnHideSellModeInfo;
        }
        return content;
    }

    public override void Show()
    {
        // Expects selectedContent to be set, as do GetCharInformation and RefreshAfterSell.
        selectedContent.RefreshInventoryCamera();
    }

    public void HeroButtonPressed(int buttonIndex)
    {
        if(teamDisplay.CurrentTeam[buttonIndex] == CharType.NotPlayerType)
        {
            return;
        }
        // A different button switches content. Pressing the selected button again clears the menu
        // description and the item selection, then shows the blacksmith description.
        if(buttonIndex != SelectedIndex)
        {
            SetBSContent(teamDisplay.CurrentTeam[buttonIndex]);
            teamDisplay.SetButtonSelection(buttonIndex);
            SelectedIndex = buttonIndex;
        }
        else
        {
            tempDescription = null;
            selectedContent.SelectedItem(null);
            selectedContent.SetBlacksmithDescription();
        }
    }

    public void ChangeTeam()
    {
        // SelectedIndex is -1 when this team has no hero, so content is only switched for a real
        // index.
        if(SelectedIndex >= 0)
        {
            SetBSContent(teamDisplay.CurrentTeam[SelectedIndex]);
        }
        teamDisplay.SetButtonSelection(SelectedIndex);
    }

    public void WillScrollToIndex(int scrollIndex)
    {

    }

    public void ScrollIndexUpdate(int scrollIndex)
    {
        teamDisplay.SetButtonSelection(scrollIndex);
        SelectedIndex = scrollIndex;
        // Unlike SetBSContent, this only repoints selectedContent and does not change which
        // contents are active.
        selectedContent = contents[teamDisplay.CurrentTeam[scrollIndex]];
    }

    public void Refresh()
    {
        MenuRefresh();
    }

    public void CraftSuccessful(CraftRequest request)
    {
        craftsDone++;
        // Example: with the default of 2, the second successful craft accelerates every content;
        // later crafts fail the equality test and change nothing.
        if(craftsDone == craftsNeededToAccelerateAnimation)
        {
            foreach(KeyValuePair<CharType, BlacksmithContent> dict in contents)
            {
                dict.Value.IsAccelerated = true;
            }
        }

        if(request.CraftCost == CraftCost.Gold)
        {
            // The price comes from the selected content's button expectations at the moment the
            // success is reported.
            _goldSpent += CraftCostUtil.GetPrice(CraftCost.Gold, selectedContent.goldButton.expectations).amount;
            _goldCraftCount[(int)request.Slot]++;
            _teamGoldCraftCount[teamDisplay.GetSelectedIndex]++;
        }
        else
        {
            _silverSpent += CraftCostUtil.GetPrice(CraftCost.Silver, selectedContent.silverButton.expectations).amount;
            _silverCraftCount[(int)request.Slot]++;
            _teamSilverCraftCount[teamDisplay.GetSelectedIndex]++;
        }

        MenuRefresh();
    }

    public override void OnCloseButton()
    {
        base.OnCloseButton();

        // A session with no gold or silver spent is not logged.
        if(_goldSpent > 0 || _silverSpent > 0)
        {
            AnalyticsManager.Instance.Logger.LogBlackSmithSession(_teamGoldCraftCount, _teamSilverCraftCount, _goldCraftCount, _silverCraftCount, _goldSpent, _silverSpent);
        }
    }

    public Description GetDescription()
    {
        Description d = selectedContent != null ? selectedContent.GetDescription() : null;

        // lastDescription keeps the first non-null description seen and is never replaced
        // afterwards.
        if(lastDescription == null)
        {
            lastDescription = d;
        }
        // Example: the first call gets description A, stores it and returns the menu description.
        // Later calls that get A or null still return the menu description, until one gets some B.
        // That clears tempDescription, so content descriptions pass through from then on.
        if((d == lastDescription || d == null) && tempDescription != null)
        {
            d = tempDescription;
        }
        else
        {
            tempDescription = null;
        }
        return d;
    }

    public void DescriptionButtonClicked()
    {
    }
    
    public void RefreshAfterSell()
    {
        selectedContent.Refresh();
        selectedContent.SelectedItem(null);
        selectedContent.SetDescription(null);
        selectedContent.SetBlacksmithDescription();
    }

    public Item GetSelectedItem()
    {
        // Null-safe, unlike most members that use selectedContent.
        return selectedContent != null ? selectedContent.GetSelectedItem : null;
    }

    public CharInformation GetCharInformation()
    {
        return CacheTeamInfo.GetCharInformationForHero(selectedContent.type);
    }

    private void OnShowSellModeInfo()
    {
        // Entering sell mode drops the item selection and descriptions, and slides the info box in
        // only if it is not already in.
        selectedContent.SelectedItem(null);
        selectedContent.SetDescription(null);
        selectedContent.SetBlacksmithDescription();
        if(!_itemSellModeBox.InPlayed)
        {
            _itemSellModeBox.PlayInAnimation(0f);
        }
    }

    private void OnHideSellModeInfo()
    {
        if(_itemSellModeBox.InPlayed)
        {
            _itemSellModeBox.PlayOutAnimation(0f);
        }
    }
}
