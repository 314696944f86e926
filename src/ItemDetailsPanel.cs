/*
 * Fills an item details panel. Setup first hides the stat rows through Reset. It then shows armor
 * and max-life values for armor, helm and accessory items, or a damage row with a melee or ranged
 * icon for weapon and sidearm items. Finally it shows or hides the passive skill text. When an
 * elemental row is assigned, damage is split into basic and elemental ranges, and the basic row
 * moves between the position recorded in Awake and a centred anchor.
 */
using UnityEngine;

public class ItemDetailsPanel: MonoBehaviour {
	public Transform _armorAnchor;
	public SpriteText _armorValue;
	public Transform _hpAnchor;
	public SpriteText _hpValue;
    public Transform _basicDamageAnchor;
    public Transform _centralizedDamageAnchor;
    public SpriteText _basicDamageValue;
	public Transform _elementalDamageAnchor;
	public SpriteText _elementalDamageValue;
	public GameObject _meleeDamageIcon;
	public GameObject _rangedDamageIcon;
	public GameObject[] elementFrames;
	public SpriteText _passiveSkillDescription;

    private Vector3 _badicDmgInitialLocalPos;

    public void Awake(){
        // Recorded once so the basic damage row can come back here after an item without elemental
        // damage has moved it to the centred anchor.
        _badicDmgInitialLocalPos = _basicDamageAnchor.localPosition;
    }

	public void Setup(Item item) {
		item.SetStatsFromPassiveSkills();
		Reset ();
		switch (item.slot) {
			case EquipSlot.Armor:
			case EquipSlot.Helm:
			case EquipSlot.Accessory:
				_armorAnchor.gameObject.SetActiveRecursively(true);
				_hpAnchor.gameObject.SetActiveRecursively(true);
				_armorValue.Text = item.statSet.GetStatReadable(Stat.Armor);
				_hpValue.Text = item.statSet.GetStatReadable(Stat.MaxLife);
				break;
			case EquipSlot.Weapon:
			case EquipSlot.Sidearm:
				bool isMelee = CharTypeUtil.IsMelee(item.charType);
				_basicDamageAnchor.gameObject.SetActiveRecursively(true);
				_meleeDamageIcon.SetActiveRecursively(isMelee);
				_rangedDamageIcon.SetActiveRecursively(!isMelee);
                // Without an elemental row, the whole damage description goes into the basic row.
                if (_elementalDamageAnchor == null)
                {
                    _basicDamageValue.Text = ColorPalette.descriptionItemDamage.ToString() + item.statSet.damage.GetDescription();
                }
                else
                {
                    DamageRange basic = item.statSet.damage.GetBasicRange();
                    DamageRange elemental = item.statSet.damage.GetElementalRange();
                    _basicDamageValue.Text = ColorPalette.descriptionItemDamage.ToString() + basic.GetReadableRange();
                    if (elemental != null)
                    {
                        _basicDamageAnchor.localPosition = _badicDmgInitialLocalPos;
                        _elementalDamageAnchor.gameObject.SetActiveRecursively(true);
                        _elementalDamageValue.Text = ColorPalette.descriptionItemDamage.ToString() + elemental.GetReadableRange();
                        // Only the frame whose GameObject name equals the element's enum name
                        // stays active; every other frame is turned off.
                        for (int y = 0; y < elementFrames.Length; y++)
                        {
                            GameObject elementFrame = elementFrames[y];
                            elementFrame.SetActiveRecursively(elementFrame.name == elemental.element.ToString());
                        }
                    }
                    else
                    {
                        // With no elemental range, the basic row alone moves to the centred
                        // anchor's world position.
                        _basicDamageAnchor.position = _centralizedDamageAnchor.position;
                    }
                }
				break;
		}
		if (_passiveSkillDescription != null) {
			if (string.IsNullOrEmpty(item.GetPassiveSkillsDescription()) == false) {
				_passiveSkillDescription.gameObject.SetActiveRecursively(true);
				_passiveSkillDescription.Text = ColorPalette.descriptionAreaPassiveSkill.ToString() + item.GetPassiveSkillsDescription();
                // Gives the description the panel's own layer.
                Hierarchy.SetLayerRecursively(_passiveSkillDescription.gameObject, gameObject.layer);
			} else {
				_passiveSkillDescription.gameObject.SetActiveRecursively(false);
			}
		}
	}

	/// <summary>
	/// Leaves the passive skill text and the basic row's position untouched; Setup sets both
	/// itself.
	/// </summary>
	public void Reset() {
		_armorAnchor.gameObject.SetActiveRecursively(false);
		_hpAnchor.gameObject.SetActiveRecursively(false);
        _basicDamageAnchor.gameObject.SetActiveRecursively(false);
		if(_elementalDamageAnchor != null)
			_elementalDamageAnchor.gameObject.SetActiveRecursively(false);
	}
}
