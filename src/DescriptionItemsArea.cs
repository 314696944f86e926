/*
 * Extends the typewriter description area to show equipment. For a selected item it fills a header
 * with rarity, name, level and silver value, adds a weapon or armor stat block, and reveals the
 * item's passive skills in a separate label. Each Update asks the target for its selected item and
 * rebuilds only when a different item comes in. With no item it hides the item panels and shows
 * the target's plain description. The share and set-info buttons act on whichever item was last
 * shown.
 */
using UnityEngine;

public class DescriptionItemsArea : DescriptionArea {

    public GameObject _itemInfoContainer;
    public GameObject _weaponContainer;
    public GameObject _weaponElementalDamageContainer;
    public GameObject _otherEquipContainer;
    public SpriteText _itemNameTitle;
    public SpriteText _rarityTitle;
    public SpriteText _itemLevel;
    public CurrencyField _itemValueLabel;
    public SpriteText _basicDamageValue;
    public SpriteText _elementalDamageValue;
    public SpriteText _hpValue;
    public SpriteText _armorValue;
    public SpriteText _skillsDescription;
    public UIButton _shareItemButton;
    public UIButton _itemSetInfoButton;
    // Icons for weapon damage, if melee or ranged
    public GameObject _meleeDamageIcon;
    public GameObject _rangedDamageIcon;
    // Frames for elements, if it's an elemental item
    public GameObject[] elementFrames;

    /// <summary>
    /// The item on screen, or null while a plain description is shown; it decides which label
    /// receives the revealed body and whether the buttons do anything.
    /// </summary>
    protected Item _item;

    protected override void Awake() {
        base.Awake();
        _itemInfoContainer.SetActiveRecursively(false);
        // Buttons call back by method name, so these strings must match the private handlers
        // below.
        _shareItemButton.scriptWithMethodToInvoke = this;
        _shareItemButton.methodToInvoke = "ShareItem";
        _shareItemButton.gameObject.SetActiveRecursively(false);
        _itemSetInfoButton.scriptWithMethodToInvoke = this;
        _itemSetInfoButton.methodToInvoke = "OpenSetInfoPopup";
        _itemSetInfoButton.gameObject.SetActiveRecursively(false);
    }

    void ShareItem() {
        // Does nothing while no item is shown.
        if (_item != null) {
            ChatManager.Instance.ShowWithItem(_item);
        }
    }

    void OpenSetInfoPopup() {
        // Only set parts open the popup, matching when ConfigureDescriptionArea shows this button.
        if (_item != null && _item.rarity == ItemRarity.SetPart) {
            BlacksmithSetBonusPopup popup = Instantiate(PrefabBankManagement.Instance.setBonusPopup) as BlacksmithSetBonusPopup;
            // Passes the hero's inventory, the equipped pet and the hero's level for the item's
            // character type.
            popup.Init(_item.charType, _item.setName, CacheTeamInfo.GetInventoryForHero(_item.charType), CacheTeamInfo.GetPetEquiped, CacheTeamInfo.GetCharInfo(_item.charType).level);
        }
    }

    protected override void GetTargetDescription() {
        if (target != null) {
            Item item = target.GetSelectedItem();
            // If the target is an item, display its description
            if (item != null) {
                SetItemDescription(item);
            }
            // If the target is not an item, display the default description
            else {
                // Clearing _item first makes ConfigureDescriptionArea hide the item header and
                // makes BodyDescription return body.
                _item = null;
                ConfigureDescriptionArea();
                Description desc = target.GetDescription();
                if (desc != null) {
                    _itemInfoContainer.SetActiveRecursively(false);
                    _shareItemButton.gameObject.SetActiveRecursively(false);
                    _itemSetInfoButton.gameObject.SetActiveRecursively(false);
                    body.gameObject.SetActiveRecursively(true);
                    SetDescription(desc);
                }
                else {
                    SetDescription(Description.emptyDescription);
                }
            }
        }
    }

    private void SetItemDescription(Item item) {
        // Skips all work while the same item stays selected, since this runs every frame;
        // base.Init below clears the cached Description, so a later plain description is treated
        // as a change and restarts the reveal.
        if (this._item != item) {
            // Sets the target
            base.Init(target);
            this._item = item;

            // Gets the title, the level and the value
            ConfigureDescriptionArea();

            // In the case of weapons, received more information
            if (item.slot == EquipSlot.Weapon || item.slot == EquipSlot.Sidearm) {
                // Weapons and sidearms show damage; any other slot shows armor and HP instead.
                _weaponContainer.SetActiveRecursively(true);
                _otherEquipContainer.SetActiveRecursively(false);

                // Shows the correct damage icon
                bool isMelee = CharTypeUtil.IsMelee(item.charType);
                _meleeDamageIcon.SetActiveRecursively(isMelee);
                _rangedDamageIcon.SetActiveRecursively(!isMelee);

                // Sets the damage and its type, if elemental, or just the damage if it's not
                DamageRange basicDamageRange = item.statSet.damage.GetBasicRange();
                DamageRange elementalDamageRange = item.statSet.damage.GetElementalRange();
                _basicDamageValue.Text = ColorPalette.descriptionItemDamage + basicDamageRange.GetReadableRange();
                if (elementalDamageRange != null) {
                    _elementalDamageValue.Text = ColorPalette.descriptionItemDamage + elementalDamageRange.GetReadableRange();
                    // Only the frame whose GameObject name equals the element's enum name stays
                    // active.
                    foreach (GameObject elementFrame in elementFrames) {
                        elementFrame.SetActiveRecursively(elementFrame.name == elementalDamageRange.element.ToString());
                    }
                }
                else {
                    _weaponElementalDamageContainer.SetActiveRecursively(false);
                }
            }
            // In the case of other equipments, shows the other information
            else {
                _weaponContainer.SetActiveRecursively(false);
                _otherEquipContainer.SetActiveRecursively(true);
                _armorValue.Text = item.statSet.GetStatReadable(Stat.Armor);
                _hpValue.Text = item.statSet.GetStatReadable(Stat.MaxLife);
            }
            // Shows the item skills
            targetBody = ColorPalette.descriptionAreaPassiveSkill + item.GetPassiveSkillsDescription();
            // The body starts in the passive-skill color and drops the [##] and [###] markers; [#]
            // markers are left as they are.
            targetBody = targetBody.Replace("[##]", string.Empty).Replace("[###]", string.Empty);
            // Both labels are cleared because only _skillsDescription receives the revealed text
            // while this item is shown.
            body.Text = string.Empty;
            _skillsDescription.Text = string.Empty;
            bodyLength1 = 0;
            lastIndex = 0;
            nextIndex = targetBody.IndexOf(")", 0);
        }
    }

    protected override SpriteText BodyDescription() {
        // Chosen on each call, so the base reveal writes skills text for an item and plain text
        // otherwise.
        return _item != null ? _skillsDescription : body;
    }

    private void ConfigureDescriptionArea()
    {
        if (_item != null) {
            _itemInfoContainer.SetActiveRecursively(true);
            _shareItemButton.gameObject.SetActiveRecursively(true);
            // The set-info button appears only for set parts.
            _itemSetInfoButton.gameObject.SetActiveRecursively(_item.rarity == ItemRarity.SetPart);

            _itemValueLabel.SetupForCurrency(Currency.Silver, _item.cost.ToString(), false);
            // Sets the item rarity and name
            string rarity = StringUtil.Nicify(_item.rarity.ToString());
            _rarityTitle.Text = ColorPalette.descriptionItemRarity + rarity.ToUpper();
            _itemNameTitle.Text = ColorPalette.descriptionItemTitle + _item.NameWithoutLevel;
            // Sets the item level
            if (_itemLevel != null) {
                // The level label is optional in this layout; when present it reads, for example,
                // LVL 12 for a level-12 item.
                _itemLevel.Text = "LVL " + _item.level.ToString();
            }
        }
        else {
            _itemInfoContainer.SetActiveRecursively(false);
        }
    }
}
