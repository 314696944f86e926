/*
 * Switches the item description panel to a craft summary when the target's description is in Craft
 * mode, and otherwise hides that summary and defers to the base item description. The craft
 * summary picks weapon or other-item details and a melee or ranged damage icon, then fills its
 * labels with fixed text.
 */
using System;
using UnityEngine;

public class DescriptionTabBlacksmith : DescriptionItemsArea
{
	public GameObject _craftDescriptionContainer;

	public GameObject _normalDescriptionContainer;

	public GameObject _weaponDetailsContainer;

	public GameObject _otherItemsDetailsContainer;

	public GameObject _craftMeleeDamageIcon;

	public GameObject _craftRangedDamageIcon;

	public SpriteText _damageTitle;

	public SpriteText _damageDescription;

	public SpriteText _hpTitle;

	public SpriteText _hpDescription;

	public SpriteText _armorTitle;

	public SpriteText _armorDescription;

	public SpriteText _bonusTitle;

	public SpriteText _bonusDescription;

	public SpriteText _experienceTitle;

	public SpriteText _experienceDescription;

	protected override void GetTargetDescription()
	{
		bool hasTarget = null != target;
		if (hasTarget)
		{
			Description description = target.GetDescription();
			bool isCraftMode = description.mode == DescriptionArea.Mode.Craft;
			if (isCraftMode)
			{
				// No single item is shown in craft mode, so the item reference is dropped before
				// the summary is built.
				this._item = null;
				SetItemDescription(description);
			}
			else
			{
				_craftDescriptionContainer.SetActiveRecursively(false);
				base.GetTargetDescription();
			}
		}
	}

	private void SetItemDescription(Description description)
	{
		// The panel is rebuilt only when the description differs from the stored one, so repeated
		// calls with the same description do nothing.
		bool isNewDescription = this.description != description;
		if (isNewDescription)
		{
			this.description = description;
			_craftDescriptionContainer.SetActiveRecursively(true);
			_normalDescriptionContainer.SetActiveRecursively(false);
			_shareItemButton.gameObject.SetActiveRecursively(false);
			// A weapon is detected when the body text contains the Weapon or Sidearm slot name.
			bool isWeapon = description.body.Contains(EquipSlot.Weapon.ToString()) || description.body.Contains(EquipSlot.Sidearm.ToString());
			_weaponDetailsContainer.SetActiveRecursively(isWeapon);
			_otherItemsDetailsContainer.SetActiveRecursively(!isWeapon);
			bool isMelee = CharTypeUtil.IsMelee(target.GetCharInformation().charType);
			// The damage icons follow the details container set just above, so non-weapon items
			// show neither icon.
			_craftMeleeDamageIcon.SetActiveRecursively(_weaponDetailsContainer.active && isMelee);
			_craftRangedDamageIcon.SetActiveRecursively(_weaponDetailsContainer.active && !isMelee);
			title.Text = description.title;
			SetLabels();
		}
	}

	private void SetLabels()
	{
		_damageTitle.Text = "Damage";
		_damageDescription.Text = "Item damage range";
		_hpTitle.Text = "Health Points";
		_hpDescription.Text = "Item HP range";
		_armorTitle.Text = "Armor";
		_armorDescription.Text = "Item armor range";
		_bonusTitle.Text = "Magical Stats";
		_bonusDescription.Text = "Range of special stats";
		_experienceTitle.Text = "Craft Exp";
		_experienceDescription.Text = "Level up for better items";
	}
}
