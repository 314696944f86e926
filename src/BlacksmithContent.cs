/*
 * Runs the blacksmith screen: the player picks an equipment category, then starts a single or
 * batch craft paid in silver or gold, and the results are animated into the backpack. Init wires
 * the inventory, sell mode, crafting buttons and experience bar, and it must run first. After
 * that, LateUpdate redraws the category tabs and the craft buttons every frame. A craft is a
 * coroutine chain. Craft checks and pays, CreateAnvil queues a CraftRequest and starts
 * AnvilAnimationInit, and Craft then waits for both the animation count and the request before
 * AnvilAnimationFinal and ItemAnimation run. The static craftRequest is shared by all instances
 * and blocks a second craft until the first one ends.
 */
using System.Collections;
using UnityEngine;

public class BlacksmithContent : BaseABContent, LevelUpListener
{
    /// <summary>
    /// The anvil's crafting clip must finish this many plays, plus the one play already running,
    /// before Craft moves on.
    /// </summary>
    public int anvilAnimationTimes = 3;
    public float fadeInAnvilTime = 0.6f;
    public float fadeOutAnvilTime = 0.3f;
    public float fadeInGearIconTime = 0.3f;
    public float fadeOutGearIconTime = 0.3f;
    public float fadeInCraftedItemTime = 0.5f;
    public float fadeInButtonContentTime = 0.8f;
    public float craftedItemMovementTime = 0.4f;
    /// <summary>
    /// Divides every fade and move duration when IsAccelerated is set. For example, fadeInAnvilTime
    /// 0.6 becomes 0.3 seconds at a factor of 2.
    /// </summary>
    public float animationAccelerationFactor = 2.0f;
    /// <summary>
    /// Fixed at the start of each craft, so changing IsAccelerated during a craft has no effect
    /// until the next one.
    /// </summary>
    private float currentAnimationFactor = 1f;

    public IconButtons _categoryButtonPrefabs;
    public IconButtons _categoryButtonInactivePrefabs;
    public UIButton[] categoryButtons;
    public SpriteText[] categoryLabels;
    /// <summary>
    /// Indexed by (int)EquipSlot, five entries each, and built by CreateMenuGearIcons.
    /// SetButtonState shows exactly one of each pair per category.
    /// </summary>
    private PackedSprite[] categoryActiveIcons;
    private PackedSprite[] categoryInactiveIcons;
    public CraftingButton silverButton, goldButton;
    public GameObject blackFrame;
    public GameObject craftingPrefab;
    public ExperienceBar experienceBar;
    public BlacksmithEffects _blacksmithEffects;

    public UIButton _goldCraftButton, _goldBatchCraftButton;
    public SpriteText _goldBatchCraftLabel;
    public UIButton _silverCraftButton, _silverBatchCraftButton;
    public SpriteText _silverBatchCraftLabel;
    public PackedSprite _disabledGoldCraftButton;
    public PackedSprite _disabledGoldBatchCraftButton;
    public PackedSprite _disabledSilverCraftButton;
    public PackedSprite _disabledSilverBatchCraftButton;

    public UIButton _goldDescriptionButton;
    public UIButton _silverDescriptionButton;
    private UIButton categorySelected;
    public EquipSlot selectedSlot;
    private BlacksmithContentListener blacksmithContentListener;
    private bool isSelected = false;
    /// <summary>
    /// Chooses the gold or silver description that RefreshCraftingInfo shows again while isSelected
    /// is true.
    /// </summary>
    private CraftCost selectedCost;
    /// <summary>
    /// The cost of the most recent craft attempt. It decides which button gets the backpack-full
    /// label, the level-up flash and the rating event.
    /// </summary>
    private CraftCost lastSelectedCost;
    /// <summary>
    /// Static, so IsCrafting answers for any instance. It is non-null from CreateAnvil until Craft
    /// finishes or the component is destroyed.
    /// </summary>
    private static CraftRequest craftRequest = null;
    private bool isAccelerated = false;
    private float _lastFeedbackTime = 0f;

    private bool _initialized = false;

    private ItemSellMode _itemSellMode;

    /// <summary>
    /// Forwards to _itemSellMode, which is only assigned in Init, so handlers can be added or
    /// removed only after Init has run.
    /// </summary>
    public event System.Action EventShowSellModeInfo
    {
        add { _itemSellMode.EventShowSellModeInfo += value; }
        remove { _itemSellMode.EventShowSellModeInfo -= value; }
    }

    public event System.Action EventHideSellModeInfo
    {
        add { _itemSellMode.EventHideSellModeInfo += value; }
        remove { _itemSellMode.EventHideSellModeInfo -= value; }
    }

    private TeamDisplay _teamDisplay;

    public static bool IsCrafting
    {
        get { return craftRequest != null; }
    }

    public bool IsAccelerated
    {
        get { return isAccelerated; }
        set { isAccelerated = value; }
    }

    /// <summary>
    /// Called every frame from LateUpdate, and it does nothing until Init sets _initialized. A
    /// single craft needs one free backpack slot and a batch craft needs two, unless CacheCrafting
    /// is dirty. For example, with 1 empty slot the single buttons show and the batch buttons
    /// switch to their disabled sprites. The silver buttons always copy the gold buttons' enabled
    /// state.
    /// </summary>
    private void UpdateCraftButtons()
    {
        if (_initialized)
        {
            // Runs every frame, so the description and cost displays track selectedSlot and
            // isSelected without explicit calls.
            RefreshCraftingInfo();

            blackFrame.SetActiveRecursively(false);
            int emptySlots = inventory.backpackController.GetEmptySlotCount();
            _goldCraftButton.renderer.enabled = emptySlots > 0 || CacheCrafting.IsDirty;
            _disabledGoldCraftButton.gameObject.SetActiveRecursively(!_goldCraftButton.renderer.enabled);
            _silverCraftButton.renderer.enabled = _goldCraftButton.renderer.enabled;
            Hierarchy.EnsureGameObjectActivity(_disabledSilverCraftButton.gameObject, !_silverCraftButton.renderer.enabled);
            _goldBatchCraftButton.renderer.enabled = emptySlots > 1 || CacheCrafting.IsDirty;
            Hierarchy.EnsureGameObjectActivity(_disabledGoldBatchCraftButton.gameObject, !_goldBatchCraftButton.renderer.enabled);
            _silverBatchCraftButton.renderer.enabled = _goldBatchCraftButton.renderer.enabled;
            Hierarchy.EnsureGameObjectActivity(_disabledSilverBatchCraftButton.gameObject, !_silverBatchCraftButton.renderer.enabled);

            // Produces labels such as "Craft x3" when GetMaxBatchCraft returns 3.
            string separatorText = "Craft x";
            _goldBatchCraftLabel.Text = separatorText + goldButton.GetMaxBatchCraft(inventory);
            _silverBatchCraftLabel.Text = separatorText + silverButton.GetMaxBatchCraft(inventory);
        }
    }

    private void OnDestroy()
    {
        // Clears the shared request so that IsCrafting does not stay true after the screen is
        // destroyed in the middle of a craft.
        craftRequest = null;
    }

    /// <summary>
    /// The steps run in order: the inventory is initialised before its ItemSellMode and controllers
    /// are used, and Refresh runs before the gear icons are built. _initialized is set last, so
    /// LateUpdate's craft-button update waits until everything below is in place.
    /// </summary>
    public void Init(BlacksmithContentListener blacksmithContentListener, BaseInterfaceListener parent, CharType type,
                     GameObject model, TeamDisplay teamDisplay)
    {
        this.blacksmithContentListener = blacksmithContentListener;
        this.parent = parent;
        this.type = type;
        Model = model;
        _teamDisplay = teamDisplay;
        inventory.Init(this);
        _itemSellMode = inventory.gameObject.GetComponent<ItemSellMode>();
        _itemSellMode.Setup(type);
        // Every sale asks the parent interface to refresh.
        _itemSellMode.EventRefreshInventory += parent.RefreshAfterSell;
        SetBlacksmithDescription();
        inventory.inventoryController.Init(this);
        inventory.backpackController.Init(this);
        silverButton.Init(CraftCost.Silver, _categoryButtonPrefabs, type, inventory);
        goldButton.Init(CraftCost.Gold, _categoryButtonPrefabs, type, inventory);
        experienceBar.Init(this);
        experienceBar.ChangeCurrentSmith(EquipSlot.Weapon);
        Refresh();
        CreateMenuGearIcons();
        selectedSlot = EquipSlot.Weapon;

        // The buttons call these methods by name, so renaming any of these six methods breaks the
        // button without a compile error.
        _goldCraftButton.scriptWithMethodToInvoke = this;
        _goldCraftButton.methodToInvoke = "GoldCrafting";
        _goldBatchCraftButton.scriptWithMethodToInvoke = this;
        _goldBatchCraftButton.methodToInvoke = "GoldBatchCrafting";
        _silverCraftButton.scriptWithMethodToInvoke = this;
        _silverCraftButton.methodToInvoke = "SilverCrafting";
        _silverBatchCraftButton.scriptWithMethodToInvoke = this;
        _silverBatchCraftButton.methodToInvoke = "SilverBatchCrafting";
        _goldDescriptionButton.scriptWithMethodToInvoke = this;
        _goldDescriptionButton.methodToInvoke = "GoldDescription";
        _silverDescriptionButton.scriptWithMethodToInvoke = this;
        _silverDescriptionButton.methodToInvoke = "SilverDescription";
        _initialized = true;
    }

    public void RefreshInventoryCamera()
    {
        CharCameraOffset.AimCameraAtCharacter(inventory.heroCamera.GetComponent<PositionToViewport>(),
                                              Model, type, CameraOffsetType.Inventory);
    }

    /// <summary>
    /// Builds an active and an inactive icon for each of the five categories. Index i is cast to
    /// EquipSlot to find the icon and is parented under categoryButtons[i].
    /// </summary>
    private void CreateMenuGearIcons()
    {
        int n = 5;
        categoryActiveIcons = new PackedSprite[n];
        categoryInactiveIcons = new PackedSprite[n];
        for (int i = 0; i != n; ++i)
        {
            categoryActiveIcons[i] = CreateMenuGearIcon(i, _categoryButtonPrefabs, false);
            categoryInactiveIcons[i] = CreateMenuGearIcon(i, _categoryButtonInactivePrefabs, true);
        }
    }

    /// <summary>
    /// The rendererEnabled argument only sets the first frame's visibility. SetButtonState decides
    /// visibility after that.
    /// </summary>
    private PackedSprite CreateMenuGearIcon(int index, IconButtons categoryButtonPrefab, bool rendererEnabled)
    {
        GameObject g = Instantiate(categoryButtonPrefab.GetIconButtonForGear((EquipSlot)index).gameObject) as GameObject;
        g.transform.parent = categoryButtons[index].transform;
        g.transform.localPosition = categoryButtonPrefab.iconPositionOffset;
        g.transform.localScale = categoryButtonPrefab.iconScale;
        g.renderer.enabled = rendererEnabled;
        PackedSprite packedSprite = g.GetComponent<PackedSprite>();
        return packedSprite;
    }

    /// <summary>
    /// Refreshes the parent, the hero in the team display, and both inventory panels, in that
    /// order.
    /// </summary>
    public override void Refresh()
    {
        parent.Refresh();
        _teamDisplay.RefreshHero(type);
        inventory.inventoryController.Refresh();
        inventory.backpackController.Refresh();
    }

    /// <summary>
    /// Selecting an item drops the craft-description mode, so RefreshCraftingInfo goes back to the
    /// blacksmith description. A non-null item also clears the description area.
    /// </summary>
    public override void SelectedItem(Item item)
    {
        base.SelectedItem(item);
        isSelected = false;
        if (item != null)
        {
            SetDescription(Description.emptyDescription);
        }
    }

    /// <summary>
    /// Updates both cost buttons and the experience bar for selectedSlot. It then shows the gold or
    /// silver craft description again if one was chosen, or the hero's blacksmith description
    /// otherwise.
    /// </summary>
    private void RefreshCraftingInfo()
    {
        silverButton.Refresh(type, selectedSlot);
        goldButton.Refresh(type, selectedSlot);
        experienceBar.ChangeCurrentSmith(selectedSlot);
        if (isSelected)
        {
            if (selectedCost == CraftCost.Gold)
            {
                GoldDescription();
            }
            else
            {
                SilverDescription();
            }
        }
        else
        {
            SetBlacksmithDescription();
        }
    }

    /// <summary>
    /// Only the tab for selectedSlot is put into state 2, moved forward to z -0.8, and given its
    /// label and active icon. The other four tabs show their inactive icon at z -0.01.
    /// </summary>
    private void SetButtonState()
    {
        for (int i = 0; i < 5; i++)
        {
            if (i == (int)selectedSlot)
            {
                categoryButtons[i].SetState(2);
                categoryButtons[i].transform.LocalPositionZ(-0.8f);
                categoryLabels[i].renderer.enabled = true;
                categoryActiveIcons[i].renderer.enabled = true;
                categoryInactiveIcons[i].renderer.enabled = false;
            }
            else
            {
                categoryButtons[i].SetState(0);
                categoryButtons[i].transform.LocalPositionZ(-0.01f);
                categoryLabels[i].renderer.enabled = false;
                categoryActiveIcons[i].renderer.enabled = false;
                categoryInactiveIcons[i].renderer.enabled = true;
            }
        }
    }

    /// <summary>
    /// The whole craft flow. It returns early if a craft is already running, the backpack is too
    /// small, or the currency is short; in the last case the shortfall popup is shown. Otherwise it
    /// pays up front and waits for both the anvil animation and the server request. It then
    /// animates each crafted item in turn and finally re-enables input and clears craftRequest.
    /// </summary>
    private IEnumerator Craft(CraftCost cost, int craftCount)
    {
        // Any open sell selection is cancelled before crafting starts.
        _itemSellMode.OnSellCancel();
        lastSelectedCost = cost;
        CraftingButton button = cost == CraftCost.Gold ? goldButton : silverButton;
        if (craftRequest != null || IsBackPackFull(craftCount) || IsAmountMissing(cost, craftCount, button.expectations))
        {
            yield break;
        }

        Price price = CraftCostUtil.GetPrice(button.Cost, button.expectations);
        // A batch is charged as one payment. For example, a price of 100 with craftCount 3 pays
        // 300.
        price.amount *= craftCount;
        CacheTeamInfo.Pay(price);

        currentAnimationFactor = isAccelerated ? animationAccelerationFactor : 1;

        // CreateAnvil disables input and sets craftRequest, so every path after this point has to
        // reach the reset at the end.
        GameObject anvil = CreateAnvil(button, cost, craftCount);

        if (cost == CraftCost.Gold)
        {
            PrefabBank.Instance.ShowPurchaseFeedback(_goldCraftButton.transform.position);
        }

        // animCount is raised by AnvilAnimationInit each time the clip restarts. With
        // anvilAnimationTimes 3, the wait lasts until 4 plays have begun and the request reports
        // completion.
        while (animCount < anvilAnimationTimes + 1 || !craftRequest.IsComplete())
        {
            yield return null;
        }
        // Started without waiting for it, so the anvil flies back while feedback and item
        // animations run. Its alpha falling below 1 also ends AnvilAnimationInit's play loop.
        StartCoroutine(AnvilAnimationFinal(anvil, button));

        if (craftRequest.WasSuccessful() && craftRequest.result != null)
        {
            AnalyticsManager.Instance.Logger.LogItemCraft(cost, button.expectations.cost, CacheTeamInfo.GetCharInformationForHero(type),
                                                          craftRequest.result.craftedItems);
            CreateCraftFeedback(craftRequest, button.expectations);
            StartCoroutine(FadeInOutSprite(true, button.iconPivot.GetComponentInChildren<SpriteRoot>(),
                                           fadeInButtonContentTime / currentAnimationFactor));
            button.FadeInOutContainer(true, fadeInButtonContentTime / currentAnimationFactor);
            foreach (CraftedItems craftedItem in craftRequest.result.craftedItems)
            {
                // Items are animated one after another, each waiting for the previous one to
                // finish.
                yield return StartCoroutine(ItemAnimation(craftedItem.item, button, craftedItem.position));
            }
        }
        else
        {
            button.FadeInOutContainer(true, fadeInButtonContentTime / currentAnimationFactor);
            yield return
                StartCoroutine(FadeInOutSprite(true, button.iconPivot.GetComponentInChildren<SpriteRoot>(),
                                               fadeInButtonContentTime / currentAnimationFactor));
            Debug.LogWarning("Craft failed.");
        }

        // AnvilAnimationFinal may already have destroyed the anvil, and Unity's null check covers
        // that case.
        if (anvil != null)
        {
            Destroy(anvil);
        }
        InputInfo.Instance.EnableInput = true;
        craftRequest = null;
    }

    /// <summary>
    /// Multiplies the price by craftCount, as Craft does. If the team is short, it opens a popup
    /// whose follow-up retries the craft. A single craft retries with 1 item and a batch retries
    /// with 2, whatever the original batch size was.
    /// </summary>
    private bool IsAmountMissing(CraftCost cost, int craftCount, CraftingExpectations expectations)
    {
        Price price = CraftCostUtil.GetPrice(cost, expectations);
        price.amount *= craftCount;
        CurrencyAmount amountMissing = CacheTeamInfo.AmountMissingToPay(price);
        if (amountMissing != null)
        {
            NotEnoughResourcesPopup popup =
                Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
            if (cost == CraftCost.Silver)
            {
                if (craftCount == 1)
                {
                    popup.Init(amountMissing, SilverCrafting, AnalyticsLogger.SilverSpentEvents.Craft);
                }
                else
                {
                    popup.Init(amountMissing, SilverBatchCraftingAfterBuyResources, AnalyticsLogger.SilverSpentEvents.Craft);
                }
                
            }
            else
            {
                if (craftCount == 1)
                {
                    popup.Init(amountMissing, GoldCrafting, AnalyticsLogger.GoldSpentEvents.Craft);
                }
                else
                {
                    popup.Init(amountMissing, GoldBatchCraftingAfterBuyResources, AnalyticsLogger.GoldSpentEvents.Craft);
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Disables input, creates and queues the request, and places the anvil over the button. The
    /// button is pushed back 11 units, and AnvilAnimationFinal undoes that shift.
    /// </summary>
    private GameObject CreateAnvil(CraftingButton button, CraftCost cost, int craftCount)
    {
        InputInfo.Instance.EnableInput = false;
        craftRequest = new CraftRequest(type, selectedSlot, cost, craftCount);
        RequestQueue.Instance.Add(craftRequest);
        var anvil = Instantiate(craftingPrefab) as GameObject;
        anvil.SetActiveRecursively(true);
        blackFrame.SetActiveRecursively(true);
        anvil.transform.parent = button.transform;
        anvil.transform.localPosition = new Vector3(0.05f, -0.3f, -1);
        button.transform.localPosition += Vector3.back * 11;
        button.FadeInOutContainer(false, 0.6f);
        StartCoroutine(AnvilAnimationInit(anvil, button));
        return anvil;
    }

    /// <summary>
    /// Alpha is t/time clamped to 0..1, and its last step always reaches 1 for a fade-in or 0 for a
    /// fade-out. For example, time 0.3 at 0.1-second frames gives about 0.33, 0.67 and 1. With time
    /// 0 the loop never runs and the alpha is left unchanged.
    /// </summary>
    private IEnumerator FadeInOutSprite(bool fadeIn, SpriteRoot sprite, float time)
    {
        float tLimit = time;
        float t = 0;
        float alpha = 0;
        while (t < tLimit)
        {
            t += Time.deltaTime;
            alpha = Mathf.Clamp01(fadeIn ? t / tLimit : 1 - t / tLimit);
            Color c = sprite.color;
            c.a = alpha;
            sprite.SetColor(c);
            yield return null;
        }
    }

    /// <summary>
    /// Counts how many times the crafting clip has been started for the current anvil. It is reset
    /// by AnvilAnimationInit and read by Craft.
    /// </summary>
    int animCount;

    /// <summary>
    /// Fades the anvil sprites in over fadeInAnvilTime and fades the button's gear icon out. It
    /// then loops the crafting clip at currentAnimationFactor speed, counting each restart, as long
    /// as the anvil's first sprite stays fully opaque.
    /// </summary>
    private IEnumerator AnvilAnimationInit(GameObject anvil, CraftingButton button)
    {
        animCount = 0;
        anvil.animation.Stop();
        PackedSprite[] pss = anvil.GetComponentsInChildren<PackedSprite>();
        float tLimit = fadeInAnvilTime / currentAnimationFactor;
        float t = 0;
        StartCoroutine(FadeInOutSprite(false, button.iconPivot.GetComponentInChildren<SpriteRoot>(), fadeOutGearIconTime / currentAnimationFactor));
        while (t < tLimit)
        {
            t += Time.deltaTime;
            foreach (PackedSprite sprite in pss)
            {
                sprite.SetColor(new Color(1, 1, 1, t / tLimit));
            }
            yield return null;
        }
        anvil.animation["crafting"].speed = currentAnimationFactor;
        while (anvil.GetComponentInChildren<PackedSprite>().color.a >= 1)
        {
            if (!anvil.animation.IsPlaying("crafting"))
            {
                anvil.animation.Play("crafting");
                animCount++;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Hides the dark frame and restores the button position. It then glides the anvil to the
    /// button's icon pivot using SmoothDamp, with a maximum speed of 10. Scale and alpha both
    /// follow the remaining-distance ratio: halfway there, the scale is 0.75 of the start scale and
    /// the alpha is 0.5. It stops within 0.05 units and destroys the anvil.
    /// </summary>
    private IEnumerator AnvilAnimationFinal(GameObject anvil, CraftingButton button)
    {
        blackFrame.SetActiveRecursively(false);
        button.transform.localPosition -= Vector3.back * 11;

        anvil.animation.Stop();
        anvil.GetComponent<VisualEffect>().StopEmitting();
        PackedSprite[] pss = anvil.GetComponentsInChildren<PackedSprite>();
        Vector3 finalPos = button.iconPivot.position;
        Vector3 initVel = Vector3.zero;
        float length = (finalPos - anvil.transform.position).magnitude;
        float initScale = anvil.transform.localScale.x;

        while (anvil != null && (finalPos - anvil.transform.position).magnitude > 0.05f)
        {
            anvil.transform.position = Vector3.SmoothDamp(anvil.transform.position, finalPos, ref initVel, 
                                                          fadeOutAnvilTime / currentAnimationFactor, 10, Time.deltaTime);
            anvil.transform.localScale = Vector3.one * Mathf.Lerp(initScale * 0.5f, initScale,
                                                                  (finalPos - anvil.transform.position).magnitude/length);
            foreach (PackedSprite sprite in pss)
            {
                sprite.SetColor(new Color(1, 1, 1, (finalPos - anvil.transform.position).magnitude / length));
            }
            yield return null;
        }

        if (anvil != null)
        {
            Destroy(anvil);
        }
    }

    /// <summary>
    /// slotIndex counts 5 positions ahead of backpackSlots, so position 7 lands in
    /// backpackSlots[2]. A temporary icon fades in at that slot, and the rarity effect plays at 60%
    /// of the fade time. The icon is then replaced by a real backpack icon built from the
    /// unadjusted slotIndex.
    /// </summary>
    private IEnumerator ItemAnimation(Item item, CraftingButton button, int slotIndex)
    {
        SelectedItem(item);
        int backpackSlot = slotIndex - 5;
        GameObject icon = inventory.itemIconBank.GetIconForItem(item, type, false, false).gameObject;
        float z = icon.transform.position.z;
        Vector3 finalPos = inventory.backpackController.backpackSlots[backpackSlot].position + new Vector3(0, 0, z);

        // Moves the temporary icon to layer 14.
        icon.layer = 14;
        icon.transform.position = finalPos;
        icon.transform.localScale = Vector3.one;
        icon.GetComponent<SpriteRoot>().SetSize(0.17f, 0.17f);
        StartCoroutine(FadeInOutSprite(true, icon.GetComponentInChildren<SpriteRoot>(), 
                                       fadeInCraftedItemTime / currentAnimationFactor));
        yield return new WaitForSeconds(fadeInCraftedItemTime * 0.6f / currentAnimationFactor);
        
        // Rarity effect for new item
        VisualEffect rarityEffect = _blacksmithEffects.GetEffect(item.rarity);
        rarityEffect.transform.position = icon.transform.position + Vector3.back;
        rarityEffect.Play();
        // The rarity effect instance is removed after 2 seconds.
        Destroy(rarityEffect.gameObject, 2);

        icon.GetComponent<SpriteRoot>().SetColor(new Color(1, 1, 1, 1));
        if (backpackSlot < inventory.backpackController.backpackSlots.Length)
        {
            DragSlot slot = inventory.backpackController.backpackSlots[backpackSlot].GetComponent<DragSlot>();
            SoundManager.Instance.PlaySoundEffect(slot.dropEffect);
            Destroy(icon.gameObject);
            inventory.backpackController.CreateBackpackIcon(item, slotIndex);
            SelectedItem(item);
            Refresh();
            CheckRatingEvent(item);
        }
        else
        {
            Debug.LogWarning("BackpackSlot " + backpackSlot + " out of bounds!");
        }
    }

    /// <summary>
    /// Opens the rating popup for a gold Mythic or Epic item, for a silver Rare or Arcane item, or
    /// for any SetPart item, unless the popup is already open. The popup event depends only on
    /// lastSelectedCost.
    /// </summary>
    private void CheckRatingEvent(Item item)
    {
        if ((lastSelectedCost == CraftCost.Gold && (item.rarity == ItemRarity.Mythic || item.rarity == ItemRarity.Epic)) ||
            (lastSelectedCost == CraftCost.Silver && (item.rarity == ItemRarity.Rare || item.rarity == ItemRarity.Arcane)) || item.rarity == ItemRarity.SetPart)
        {
            if (!RatingPopup.IsPopupOpen())
            {
                RatingPopup.Create(lastSelectedCost == CraftCost.Gold ? RatingEvent.ReceivePrismaticItem : RatingEvent.ReceiveArcaneItem);
            }
        }
    }

    /// <summary>
    /// XP feedback is shown only when XP was awarded and the starting level is below
    /// ExperienceBar.RankLimitCount. The listener and the experience bar are always notified.
    /// </summary>
    private void CreateCraftFeedback(CraftRequest craftRequest, CraftingExpectations ce)
    {
        if (craftRequest.result.xpAward.totalAmount > 0 && craftRequest.result.xpAward.starting.level < ExperienceBar.RankLimitCount)
        {
            FeedbackLabelUtil.CreateBlacksmithXPFeedbackAtAllLocations(craftRequest.result.xpAward.totalAmount);
        }
        blacksmithContentListener.CraftSuccessful(craftRequest);
        experienceBar.NotifyRequestSuccessful(craftRequest);
    }

    /// <summary>
    /// Tab and button visuals are recomputed every frame instead of on change.
    /// </summary>
    private void LateUpdate()
    {
        SetButtonState();
        UpdateCraftButtons();
    }

    /// <summary>
    /// Routes through the click handlers so selectedSlot and the crafting info update together.
    /// Slots not listed here are ignored.
    /// </summary>
    public void SetSelectedSlot(EquipSlot slot)
    {
        switch (slot)
        {
            case EquipSlot.Accessory:
                CategoryAccessoryClick();
                break;
            case EquipSlot.Armor:
                CategoryArmorClick();
                break;
            case EquipSlot.Helm:
                CategoryHelmClick();
                break;
            case EquipSlot.Weapon:
                CategoryWeaponClick();
                break;
            case EquipSlot.Sidearm:
                CategorySideArmClick();
                break;
        }
    }

    /// <summary>
    /// Plays a level-up flash over the last-used cost button and one over the selected category
    /// tab, each destroyed after 4 seconds. It then reloads the crafting expectations. The dirty
    /// cache flag also lets UpdateCraftButtons show the craft buttons even with a full backpack.
    /// </summary>
    public void LevelUp()
    {
        CraftingButton button = lastSelectedCost == CraftCost.Gold ? goldButton : silverButton;
        var flash = Instantiate(_blacksmithEffects.LevelUpCard) as GameObject;
        flash.transform.position = button.transform.position + new Vector3(0, -0.2f, -1);
        flash.animation.Play();
        Destroy(flash, 4);
        flash = Instantiate(_blacksmithEffects.LevelUpButton) as GameObject;
        flash.transform.position = categoryButtons[(int)selectedSlot].transform.position + Vector3.back;
        flash.animation.Play();
        Destroy(flash, 4);

        UpdateCraftingInfo();
    }

    private void UpdateCraftingInfo()
    {
        CacheCrafting.SetDirty();
        CacheCrafting.ReloadCraftingExpectations();
    }

    public void CategoryHelmClick()
    {
        selectedSlot = EquipSlot.Helm;
        RefreshCraftingInfo();
    }

    public void CategoryWeaponClick()
    {
        selectedSlot = EquipSlot.Weapon;
        RefreshCraftingInfo();
    }

    public void CategoryArmorClick()
    {
        selectedSlot = EquipSlot.Armor;
        RefreshCraftingInfo();
    }

    public void CategoryAccessoryClick()
    {
        selectedSlot = EquipSlot.Accessory;
        RefreshCraftingInfo();
    }

    public void CategorySideArmClick()
    {
        selectedSlot = EquipSlot.Sidearm;
        RefreshCraftingInfo();
    }

    #region ButtonAction

    public void GoldCrafting()
    {
        StartCoroutine(Craft(CraftCost.Gold, 1));
    }

    public void GoldBatchCrafting()
    {
        StartCoroutine(Craft(CraftCost.Gold, goldButton.GetMaxBatchCraft(inventory)));
    }

    /// <summary>
    /// The follow-up from the shortfall popup for a batch craft, which always retries with a count
    /// of 2.
    /// </summary>
    public void GoldBatchCraftingAfterBuyResources()
    {
        StartCoroutine(Craft(CraftCost.Gold, 2));
    }

    public void SilverCrafting()
    {
        StartCoroutine(Craft(CraftCost.Silver, 1));
    }

    public void SilverBatchCrafting()
    {
        StartCoroutine(Craft(CraftCost.Silver, silverButton.GetMaxBatchCraft(inventory)));
    }

    public void SilverBatchCraftingAfterBuyResources()
    {
        StartCoroutine(Craft(CraftCost.Silver, 2));
    }

    /// <summary>
    /// SelectedItem(null) clears isSelected, so it has to run before isSelected is set to true, or
    /// the craft description would not stay.
    /// </summary>
    private void SilverDescription()
    {
        SetDescription(new Description(DescriptionArea.Mode.Craft, "SILVER CRAFT", Item.GetEquipCategoryName(selectedSlot) + type));
        SelectedItem(null);
        isSelected = true;
        selectedCost = CraftCost.Silver;
    }

    private void GoldDescription()
    {
        SetDescription(new Description(DescriptionArea.Mode.Craft, "GOLD CRAFT", Item.GetEquipCategoryName(selectedSlot) + type));
        SelectedItem(null);
        isSelected = true;
        selectedCost = CraftCost.Gold;
    }

    /// <summary>
    /// The backpack counts as full when it has fewer empty slots than craftCount. For example, 2
    /// empty slots with craftCount 3 is full. The "Sell an item!" label is limited to once per
    /// second by _lastFeedbackTime. If nothing is selected, the item at index 12 of the hero's info
    /// is selected instead.
    /// </summary>
    private bool IsBackPackFull(int craftCount)
    {
        bool backPackFull = inventory.backpackController.GetEmptySlotCount() < craftCount;
        if (backPackFull)
        {
            Transform buttonTransform = lastSelectedCost == CraftCost.Gold ? goldButton.transform : silverButton.transform;
            if (Time.time > _lastFeedbackTime)
            {
                _lastFeedbackTime = Time.time + 1;
                FeedbackLabel label = FeedbackLabelUtil.CreateNewLabel(1);
                label.Setup(Color.red, "Sell an item!", null, buttonTransform.position + Vector3.back, Vector3.up * 0.3f);
                label.transform.localScale *= 1.25f;
                label.gameObject.layer = this.gameObject.layer;
            }

            if (GetSelectedItem == null)
            {
                SetDescription(Description.emptyDescription);
                SelectedItem(CacheTeamInfo.GetCharInfo(type).GetItem(12));
            }
        }
        return backPackFull;
    }

    #endregion

    public void SetBlacksmithDescription()
    {
        SetDescription(CharInformation.GetCharDescription(type));
    }
}
