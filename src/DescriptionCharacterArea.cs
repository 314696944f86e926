/*
 * Extends the typewriter description area so that a character target fills a stat panel, while any
 * other target falls back to the plain text description. Each Update asks the target for character
 * information. A character rebuilds the panel only when its id changes, and its revealed body goes
 * to the special-properties label instead of the shared body label. One of three panels is then
 * shown: the plain one, the character one for default-source mercenaries, or the friend one for
 * any other character.
 */
using System;
using UnityEngine;

public class DescriptionCharacterArea : DescriptionArea {

    public GameObject _normalDescriptionArea;
    public GameObject _characterDescriptionArea;
    public GameObject _friendDescriptionArea;
    public SpriteText _hpValue;
    public SpriteText _armorValue;
    public SpriteText _attackValue;
    public SpriteText _criticalValue;
    public SpriteText _specialPropertiesDescription;
    public SpriteText _friendHpValue;
    public SpriteText _friendArmorValue;
    public SpriteText _friendAttackValue;
    public GameObject _meleeDamageIcon;
    public GameObject _rangedDamageIcon;
    public GameObject _friendMeleeDamageIcon;
    public GameObject _friendRangedDamageIcon;

    CharInformation _charInformation;

    protected override void Awake() {
        base.Awake();
        _characterDescriptionArea.SetActiveRecursively(false);
    }

    protected override void GetTargetDescription() {
        if(target != null){
            CharInformation charInfo = target.GetCharInformation();
            // If the target is a character, set the description
            if(charInfo != null) {
                SetDescription(charInfo);
            }
            // If the target has some description, set it
            else {
                // Forgetting the cached character makes the same character rebuild its panel if it
                // becomes the target again.
                _charInformation = null;
                Description desc = target.GetDescription();
                if(desc != null)
                {
                    SetDescription(desc);
                }
                else
                {
                    SetDescription(Description.emptyDescription);
                }
            }
            // The friend panel reads the active flags just set, so it shows only when charInfo
            // exists but is not a default-source mercenary.
            _normalDescriptionArea.SetActiveRecursively(charInfo == null);
            _characterDescriptionArea.SetActiveRecursively(charInfo != null && charInfo is MercenaryCharInformation && (charInfo as MercenaryCharInformation).sourceType == SchemaMercenary.SourceType.Default);
            _friendDescriptionArea.SetActiveRecursively(!_normalDescriptionArea.active && !_characterDescriptionArea.active);
        }
    }

    private void SetDescription(CharInformation charInfo)
    {
        // Rebuilds only for a new character id, since this runs every frame; base.Init below
        // resets the reveal and clears the cached Description, so a later plain description counts
        // as a change.
        if (_charInformation == null || !_charInformation.id.Equals(charInfo.id)) {
            _charInformation = charInfo;
            // Gets the resource
            base.Init(target);
            // Caches the description, so it can be accessible
            Description desc = target.GetDescription();
            // Sets the character name
            title.Text = desc.title;

            // Sets the character property values
            desc.body = desc.body.Replace("[##]", ColorPalette.descriptionAreaPassiveSkill.ToString()).Replace("[###]", ColorPalette.descriptionAreaPassiveSkill.ToString());
            // Gets the initial stat set
            StatSet statSet = StatusController.CalculateInitialStats(charInfo.GetCharStats(), charInfo.inventory, charInfo.charType, LevelManager.GetInstance().team.pet);
            // Stats include the character's inventory and the team's pet; both panels get HP,
            // armor and attack, while critical is shown only in the character panel.
            _hpValue.Text = statSet.GetStatReadable(Stat.MaxLife);
            _friendHpValue.Text = statSet.GetStatReadable(Stat.MaxLife);
            _armorValue.Text = statSet.GetStatReadable(Stat.Armor);
            _friendArmorValue.Text = statSet.GetStatReadable(Stat.Armor);
            _attackValue.Text = statSet.GetDPSReadable();
            _friendAttackValue.Text = statSet.GetDPSReadable();
            _criticalValue.Text = statSet.GetStatReadable(Stat.Critical);

            // Gets the character damage type to show the correct icon, and show it
            bool isMelee = CharTypeUtil.IsMelee(_charInformation.charType);
            _meleeDamageIcon.renderer.enabled = isMelee;
            _friendMeleeDamageIcon.renderer.enabled = isMelee;
            _rangedDamageIcon.renderer.enabled = ! isMelee;
            _friendRangedDamageIcon.renderer.enabled = ! isMelee;
            // The body rewritten above turns both [##] and [###] into the passive-skill color,
            // leaves [#] as it is, and changes the Description object the target returned; the
            // reveal then restarts as in the base SetDescription but without its default-color
            // prefix.
            targetBody = desc.body;
            SpriteText targetBodySpritetext = BodyDescription();
            targetBodySpritetext.Text = string.Empty;
            bodyLength1 = 0;
            lastIndex = 0;
            nextIndex = targetBody.IndexOf(")", 0);

            // Must forces the screen placement changes, otherwise the position fixing the new wuestion area layour will not be updated correctly
            EZScreenPlacement[] screenPlacements = _characterDescriptionArea.GetComponentsInChildren<EZScreenPlacement>(true);
            // Passing true includes inactive children, so placements in the character panel are
            // repositioned even while it is hidden.
            foreach(EZScreenPlacement screenPlacement in screenPlacements) {
                screenPlacement.PositionOnScreenRecursively();
            }
        }
    }

    protected override SpriteText BodyDescription() {
        // Checked on each call, so base.Awake, which runs before any target is set, still writes
        // to body.
        return target != null && target.GetCharInformation() != null ? _specialPropertiesDescription : body;
    }
}
