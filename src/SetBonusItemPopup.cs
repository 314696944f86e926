/*
 * Popup showing an item set's name, its passive bonuses for two, three and four owned parts, its
 * pet bonus, and a hero model wearing the owned parts. Init stores the character, set, owned-part
 * mask and pet flag, and counts the set bits in the mask. Refresh turns that state into texts,
 * colours and the model. Start falls back to fixed values when Init has not been called, then
 * refreshes once; an Init call after Start needs a Refresh to show.
 */
using UnityEngine;


public class SetBonusItemPopup : MonoBehaviour
{
    private CharType       _charType;
    private ItemSet        _itemSet;
    /// <summary>
    /// Bit mask of owned set parts; the number of its set bits becomes _setAmount.
    /// </summary>
    private EquipSlotMask  _possessedParts;
    private bool           _hasPet;
    private int            _setAmount;
    private bool           _initialized;

    [SerializeField]
    private SpriteText     _popupTitle;
    [SerializeField]
    private SpriteText     _bonus2;
    [SerializeField]
    private SpriteText     _bonus3;
    [SerializeField]
    private SpriteText     _bonus4;
    [SerializeField]
    private SpriteText     _bonusPet;
    [SerializeField]
    private Transform      _modelAnchor;

    [SerializeField]
    private Color          _bonusEnabledColor;
    [SerializeField]
    private Color          _bonusDisabledColor;


    private GameObject _model;


    public void Init(CharType charType, ItemSet itemSet, EquipSlotMask possessedParts, bool hasPet)
    {
        _charType       = charType;
        _itemSet        = itemSet;
        _possessedParts = possessedParts;
        _hasPet         = hasPet;
        // Example: Weapon | Armor has two bits set, giving 2, so only the two-part bonus shows as
        // enabled.
        _setAmount      = DiscreteMath.NumberOfSetBits((int)_possessedParts);
        _initialized    = true;
    }

    private void Start()
    {
        // Start uses these fixed values before the first Refresh only when no earlier Init call set them.
        if(!_initialized)
            Init(CharType.Archer, ItemSet.Roman, EquipSlotMask.Weapon | EquipSlotMask.Armor, false);

        Refresh();
    }

    public void Refresh()
    {
        _popupTitle.Text = Item.GetItemSetName(_itemSet);

        // The list needs at least three entries, used in order for the two-, three- and four-part
        // bonuses.
        SkillType[] passiveSkills = TBTable.Info.Set.GetPassivesList(_itemSet, _charType);
        SetupPassiveDescription(_bonus2, 2, passiveSkills[0]);
        SetupPassiveDescription(_bonus3, 3, passiveSkills[1]);
        SetupPassiveDescription(_bonus4, 4, passiveSkills[2]);

        SetupPetDescription(_bonusPet, _hasPet, _itemSet);

        SetupModel(_charType, _itemSet, _possessedParts);
    }

    private void SetupPassiveDescription(SpriteText bonusText, int amountNeeded, SkillType skillType)
    {
        bonusText.Text = "(" + amountNeeded + ") " + PassiveSkillDescriptor.GetDescriptionStringWithoutValue(skillType);
        // Uses the enabled colour once the owned count reaches the threshold and the disabled
        // colour otherwise.
        bonusText.SetColor(_setAmount >= amountNeeded ? _bonusEnabledColor : _bonusDisabledColor);
    }

    private void SetupPetDescription(SpriteText bonusText, bool hasPet, ItemSet itemSet)
    {
        bonusText.Text = "Pet Bonus: " + GetPetDescription(itemSet);
        // The pet line's colour follows the pet flag alone, not the part count.
        bonusText.SetColor(hasPet ? _bonusEnabledColor : _bonusDisabledColor);
    }

    private void SetupModel(CharType charType, ItemSet itemSet, EquipSlotMask mask)
    {
        // delete old instance
        if(_model != null)
        {
            // Destroy is deferred, but the reference is cleared now so the new model takes its
            // place at once.
            Destroy(_model.gameObject);
            _model = null;
        }

        // Each flag tests its own bit, so a mask holding only the helm bit gives a model with just
        // the helm.
        bool weapon = (mask & EquipSlotMask.Weapon) == EquipSlotMask.Weapon;
        bool armor  = (mask & EquipSlotMask.Armor)  == EquipSlotMask.Armor;
        bool helm   = (mask & EquipSlotMask.Helm)   == EquipSlotMask.Helm;

        _model = PrefabBankChar.Instance.CreateHeroModel(charType, Item.GetItemSetTier(itemSet), weapon, armor, helm, 0);      
        // The model is parented under the anchor with its locals reset, then given the anchor's
        // layer down its whole hierarchy.
        Hierarchy.ParentToAndResetLocals(_model.transform, _modelAnchor);
        _model.GetComponent<PlayerCharacterVisual>().PlayAnimationLooping("idle");
        Hierarchy.SetLayerRecursively(_model, _modelAnchor.gameObject.layer);
    }

    public void OnCloseButton()
    {
        Destroy(gameObject);
    }
    
    private static string GetPetDescription(ItemSet itemSet)
    {
        switch(itemSet)
        {
            case ItemSet.Roman:      return "Whenever a Hero dies in combat, Collera will cause a explosion that kills all regular enemies in he screen.";
            case ItemSet.Barbarian:  return "Barbarian Pet Item Set Description";

            // Other sets get an empty string, so their pet line shows only its prefix.
            default:              return string.Empty;
        }
    }
}
