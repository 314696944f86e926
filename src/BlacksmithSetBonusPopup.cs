/*
 * Popup that shows an item set's passive bonuses for a hero: the bonus for the number of parts
 * currently held, the bonus for six parts, a hero model wearing the held parts, and the set's pet
 * icon. Either Init overload stores the hero type, set, owned-part mask, pet flag and level, then
 * calls Refresh. Refresh builds every label, the model and the pet icon from those stored fields.
 * The popup registers with PopupManager on Awake, unregisters on OnDestroy, and closes by
 * destroying its own GameObject.
 */
using UnityEngine;

public class BlacksmithSetBonusPopup : MonoBehaviour
{
	private CharType _charType;

	private ItemSet _itemSet;

	private EquipSlotMask _possessedParts;

	private bool _hasPet;

	private int _level;

	/// <summary>
	/// Count of owned set pieces: one per bit set in _possessedParts, plus one when the set's pet
	/// is owned. Refresh compares it with 6 to detect the full set.
	/// </summary>
	private int _setAmount;

	[SerializeField]
	private UIButton _closeButton;

	[SerializeField]
	private SpriteText _setName;

	[SerializeField]
	private SpriteText _currentBonusList;

	[SerializeField]
	private SpriteText _currentBonusTitle;

	[SerializeField]
	private SpriteText _fullBonusList;

	[SerializeField]
	private SpriteText _fullBonusTitle;

	[SerializeField]
	private Transform _fullBonusInfo;

	[SerializeField]
	private Transform _modelAnchor;

	[SerializeField]
	private Transform _petAnchor;

	[SerializeField]
	private float _petAmplitude;

	[SerializeField]
	private float _petSpeed;

	private GameObject _model;

	private void Awake()
	{
		PopupManager.Instance.RegisterPopup(this, false, true);
	}

	private void OnDestroy()
	{
		PopupManager.UnregisterPopup(this);
	}

	public void Init(CharType charType, ItemSet itemSet, Inventory inventory, PetType pet, int level)
	{
		SchemaPet pet2 = CacheTeamInfo.GetPet(pet);
		// The pet counts toward the set only when a pet of that type exists in the team cache and
		// its petSet is this same set.
		bool hasPet = pet2 != null && pet2.petSet == itemSet;
		Init(charType, itemSet, inventory.GetEquippedItemsFromSet(itemSet), hasPet, level);
	}

	public void Init(CharType charType, ItemSet itemSet, EquipSlotMask possessedParts, bool hasPet, int level)
	{
		_charType = charType;
		_itemSet = itemSet;
		_possessedParts = possessedParts;
		_hasPet = hasPet;
		_level = level;
		_closeButton.scriptWithMethodToInvoke = this;
		// The button calls its handler by this name string, so renaming OnCloseButton stops the
		// popup from closing.
		_closeButton.methodToInvoke = "OnCloseButton";
		// Example: a mask with the Weapon, Armor and Helm bits plus the pet gives 3 + 1 = 4, which
		// Refresh shows as "04 Parts Bonus".
		_setAmount = DiscreteMath.NumberOfSetBits((int)_possessedParts) + ((!_hasPet) ? 0 : 1);
		Refresh();
	}

	public void Refresh()
	{
		_setName.Text = Item.GetItemSetName(_itemSet).ToUpper() + " SET";
		// The full-set list is always built for six parts, whatever the player owns.
		_fullBonusList.Text = GetPassiveSkillsDescription(_itemSet, _charType, 6, _level);
		// At six parts the current-bonus column is hidden and the full-bonus block moves to x = 0.
		// With one part or none, the popup shows "No Bonus".
		if (_setAmount == 6)
		{
			_currentBonusList.gameObject.SetActiveRecursively(false);
			_currentBonusTitle.gameObject.SetActiveRecursively(false);
			Hierarchy.LocalPositionX(_fullBonusInfo, 0f);
		}
		else if (_setAmount <= 1)
		{
			_currentBonusList.Text = "No Bonus";
			_currentBonusTitle.Text = string.Format("01 Part Bonus");
		}
		else
		{
			_currentBonusList.Text = GetPassiveSkillsDescription(_itemSet, _charType, _setAmount, _level);
			_currentBonusTitle.Text = string.Format("{0:00} Parts Bonus", _setAmount);
		}
		SetupModel(_charType, _itemSet, _possessedParts);
		SetupPetIcon(TBTable.Info.Set.GetPet(_itemSet), _hasPet);
	}

	private string GetPassiveSkillsDescription(ItemSet itemSet, CharType charType, int itemSetCount, int level)
	{
		// A null descriptor list yields an empty string. Each non-empty description becomes its
		// own line ending in a newline.
		System.Collections.Generic.List<PassiveSkillDescriptor> itemSetPassiveSkillDescriptors = TBTable.Info.Set.GetItemSetPassiveSkillDescriptors(itemSet, charType, itemSetCount, level);
		string text = string.Empty;
		if (itemSetPassiveSkillDescriptors != null)
		{
			for (int i = 0; i < itemSetPassiveSkillDescriptors.Count; i++)
			{
				PassiveSkillDescriptor passiveSkillDescriptor = itemSetPassiveSkillDescriptors[i];
				string descriptionStringProcessed = passiveSkillDescriptor.GetDescriptionStringProcessed();
				if (!string.IsNullOrEmpty(descriptionStringProcessed))
				{
					text = text + descriptionStringProcessed + "\n";
				}
			}
		}
		return text;
	}

	private void SetupModel(CharType charType, ItemSet itemSet, EquipSlotMask mask)
	{
		// Destroys the previous model before building a new one, so repeated Refresh calls leave
		// only one model under the anchor.
		if (_model != null)
		{
			UnityEngine.Object.Destroy(_model.gameObject);
			_model = null;
		}
		// Only the weapon, armor and helm bits change the model. Other owned slots count toward
		// the bonus but are not drawn.
		bool weapon = ((mask & EquipSlotMask.Weapon) == EquipSlotMask.Weapon) ? true : false;
		bool armor = ((mask & EquipSlotMask.Armor) == EquipSlotMask.Armor) ? true : false;
		bool helm = ((mask & EquipSlotMask.Helm) == EquipSlotMask.Helm) ? true : false;
		_model = PrefabBankChar.Instance.CreateHeroModel(charType, Item.GetItemSetTier(itemSet), weapon, armor, helm, 0);
		Hierarchy.ParentToAndResetLocals(_model.transform, _modelAnchor);
		_model.GetComponent<PlayerCharacterVisual>().PlayAnimationLooping("idle");
		// The model takes the anchor's layer so it sits on the same layer as the rest of the popup
		// hierarchy.
		Hierarchy.SetLayerRecursively(_model, _modelAnchor.gameObject.layer);
	}

	private void SetupPetIcon(PetType petType, bool hasPet)
	{
		GameObject gameObject = IconBankManager.Instance.GetPetSpriteIcon(petType);
		Hierarchy.ParentToAndResetLocals(gameObject.transform, _petAnchor);
		Hierarchy.SetLayerRecursively(gameObject, _petAnchor.gameObject.layer);
		// Adds a bobbing motion that uses the serialized amplitude and speed.
		gameObject.AddComponent<FlyingPet>().Init(_petAmplitude, 0f, _petSpeed);
		// An unowned pet is still shown, but each renderer's material switches to the grayscale
		// shader with a ramp offset of 0.2.
		if (!hasPet)
		{
			Renderer[] componentsInChildren = gameObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer renderer in componentsInChildren)
			{
				renderer.material.shader = (AssetBundleManager.Instance.LoadedBundle.Load("Shader/GrayscaleShader") as Shader);
				renderer.material.SetFloat("_RampOffset", 0.2f);
			}
		}
	}

	public void OnCloseButton()
	{
		Object.Destroy(base.gameObject);
	}
}
