/*
 * Popup that shows a hero's computed stats, passive skill descriptions and a model of the hero.
 * Init stores the character information and pet, wires the close button and calls Refresh. Refresh
 * computes one stat set from the base stats, inventory, hero type, pet and level, then fills the
 * damage, armor, health, critical and dodge labels from it. It also fills two passive skill
 * columns and rebuilds the model. The popup registers with PopupManager on Awake and unregisters
 * on OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroInfoPopup : MonoBehaviour
{
	private CharInformation _charInformation;

	private Pet _pet;

	[SerializeField]
	private UIButton _closeButton;

	[SerializeField]
	private GameObject _meleeDamageIcon;

	[SerializeField]
	private GameObject _rangedDamageIcon;

	[SerializeField]
	private SpriteText _damageValue;

	[SerializeField]
	private SpriteText _fireDamageValue;

	[SerializeField]
	private SpriteText _iceDamageValue;

	[SerializeField]
	private SpriteText _electricDamageValue;

	[SerializeField]
	private SpriteText _poisonDamageValue;

	[SerializeField]
	private SpriteText _airDamageValue;

	[SerializeField]
	private SpriteText _spectralDamageValue;

	[SerializeField]
	private SpriteText _armorValue;

	[SerializeField]
	private SpriteText _fireArmorValue;

	[SerializeField]
	private SpriteText _iceArmorValue;

	[SerializeField]
	private SpriteText _electricArmorValue;

	[SerializeField]
	private SpriteText _poisonArmorValue;

	[SerializeField]
	private SpriteText _airArmorValue;

	[SerializeField]
	private SpriteText _healthValue;

	[SerializeField]
	private SpriteText _criticalValue;

	[SerializeField]
	private SpriteText _dodgeValue;

	[SerializeField]
	private SpriteText _passiveSkillListLeft;

	[SerializeField]
	private SpriteText _passiveSkillListRight;

	[SerializeField]
	private Transform _modelAnchor;

	/// <summary>
	/// Maximum lines per passive skill column. The right column holds the next block of this many,
	/// and descriptions beyond twice this count are not shown.
	/// </summary>
	[SerializeField]
	private int _numberOfPassiveSkillsRows;

	private GameObject _model;

	private void Awake()
	{
		PopupManager.Instance.RegisterPopup(this, false, true);
	}

	private void OnDestroy()
	{
		PopupManager.UnregisterPopup(this);
	}

	public void Init(CharInformation charInformation, Pet pet)
	{
		_charInformation = charInformation;
		_pet = pet;
		_closeButton.scriptWithMethodToInvoke = this;
		// The button finds its handler by this name, so the method must keep exactly this name.
		_closeButton.methodToInvoke = "OnCloseButton";
		Refresh();
	}

	public void Refresh()
	{
		StatSet statSet = StatusController.CalculateInitialStats(_charInformation.baseStats, _charInformation.inventory, _charInformation.charType, _pet, _charInformation.level);
		bool isMelee = CharTypeUtil.IsMelee(_charInformation.charType);
		// Melee heroes show the melee damage icon; all others show the ranged one.
		_meleeDamageIcon.SetActiveRecursively(isMelee);
		_rangedDamageIcon.SetActiveRecursively(!isMelee);
		_damageValue.Text = statSet.GetBasicDPSReadable();
		SetElementalDamageText(_fireDamageValue, statSet, DamageElement.Fire);
		SetElementalDamageText(_iceDamageValue, statSet, DamageElement.Ice);
		SetElementalDamageText(_electricDamageValue, statSet, DamageElement.Electric);
		SetElementalDamageText(_poisonDamageValue, statSet, DamageElement.Acid);
		SetElementalDamageText(_airDamageValue, statSet, DamageElement.Air);
		SetElementalDamageText(_spectralDamageValue, statSet, DamageElement.Spectral);
		_armorValue.Text = statSet.GetStatReadable(Stat.Armor);
		_healthValue.Text = statSet.GetStatReadable(Stat.MaxLife);
		_criticalValue.Text = statSet.GetStatReadable(Stat.Critical);
		_dodgeValue.Text = statSet.GetStatReadable(Stat.Dodge);
		_fireArmorValue.Text = statSet.GetStatReadable(Stat.ArmorFire);
		_iceArmorValue.Text = statSet.GetStatReadable(Stat.ArmorIce);
		_electricArmorValue.Text = statSet.GetStatReadable(Stat.ArmorElectric);
		_poisonArmorValue.Text = statSet.GetStatReadable(Stat.ArmorPoison);
		_airArmorValue.Text = statSet.GetStatReadable(Stat.ArmorAir);
		SetupPassiveSkillLists();
		SetupModel();
	}

	private void SetElementalDamageText(SpriteText textLabel, StatSet statSet, DamageElement element)
	{
		textLabel.Text = statSet.GetElementalDPSReadable(element);
	}

	private void SetupPassiveSkillLists()
	{
		List<string> passiveSkillsDescription = GetPassiveSkillsDescription();
		string leftColumnText = string.Empty;
		// The left column takes descriptions 0 through rows minus one, joined by newlines with
		// none before the first. A shorter list simply ends the loop early.
		for (int i = 0; i < _numberOfPassiveSkillsRows; i++)
		{
			if (i >= passiveSkillsDescription.Count)
			{
				break;
			}
			if (i > 0)
			{
				leftColumnText += '\n';
			}
			leftColumnText += passiveSkillsDescription[i];
		}
		_passiveSkillListLeft.Text = leftColumnText;
		string rightColumnText = string.Empty;
		// Example: with 4 rows and 10 descriptions, the left column gets entries 0 to 3, the right
		// column gets 4 to 7, and entries 8 and 9 are not shown. The newline check skips only the
		// column's first entry.
		for (int j = _numberOfPassiveSkillsRows; j < 2 * _numberOfPassiveSkillsRows; j++)
		{
			if (j >= passiveSkillsDescription.Count)
			{
				break;
			}
			if (j > _numberOfPassiveSkillsRows)
			{
				rightColumnText += '\n';
			}
			rightColumnText += passiveSkillsDescription[j];
		}
		_passiveSkillListRight.Text = rightColumnText;
	}

	private List<string> GetPassiveSkillsDescription()
	{
		// Gathers passive skills from the whole loadout, the pet and the level, and skips any
		// description that processes to an empty string.
		List<PassiveSkillDescriptor> allPassiveSkills = StatusController.GetAllPassiveSkills(_charInformation.inventory, _charInformation.charType, _pet, _charInformation.level);
		List<string> descriptions = new List<string>();
		for (int i = 0; i < allPassiveSkills.Count; i++)
		{
			PassiveSkillDescriptor passiveSkillDescriptor = allPassiveSkills[i];
			string descriptionStringProcessed = passiveSkillDescriptor.GetDescriptionStringProcessed();
			if (!string.IsNullOrEmpty(descriptionStringProcessed))
			{
				descriptions.Add(descriptionStringProcessed);
			}
		}
		// Sorted longest first, so the longest descriptions go to the top of the left column.
		descriptions.Sort((string a, string b) => b.Length.CompareTo(a.Length));
		return descriptions;
	}

	private void SetupModel()
	{
		// Destroys any earlier model so each Refresh leaves only one model under the anchor.
		if (_model != null)
		{
			UnityEngine.Object.Destroy(_model.gameObject);
			_model = null;
		}
		// Builds the model from the full character information at PrefabBankChar's texture level,
		// then parents it to the anchor, loops its idle animation and copies the anchor's layer.
		_model = PrefabBankChar.Instance.CreateHeroModel(_charInformation, PrefabBankChar.TextureLevel);
		Hierarchy.ParentToAndResetLocals(_model.transform, _modelAnchor);
		_model.GetComponent<PlayerCharacterVisual>().PlayAnimationLooping("idle");
		Hierarchy.SetLayerRecursively(_model, _modelAnchor.gameObject.layer);
	}

	public void OnCloseButton()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
