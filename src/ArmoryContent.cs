/*
 * Drives one hero card in the armory list. Init binds the card to a listener, a hero type and a
 * team display, aims the card's camera at the hero model, fills the labels and wires the equip,
 * skill-description and train buttons to methods on this card by name. Refresh works out again
 * whether the hero counts as dead, tells the team display when that changes, then reruns OnEnable,
 * which shows or hides each button and places it on a pivot according to team, healing and
 * training state. ArmoryLifeBar calls Refresh when healing starts or ends, and the train popup
 * calls UpdateLevelInfo when it closes.
 */
using System;

using UnityEngine;

public class ArmoryContent : BaseContent {
	public SpriteText			_title;
	public Transform		    _heroContainer;
	public SpriteText			_levelLabel;
	public SpriteBase[]         _equipButtonPieces;
	public SpriteBase[]         _disabledButton;
	public Transform            _buttonContainer;
	public GenericBar		    _levelBar;
	public SpriteText			_levelBarLabel;
	public ArmoryLifeBar	    _lifeBar;
	public Camera			    _heroCamera;
	public GameObject		    _statsContainer;
	public SpriteText			_lockedLabel;
	public Transform		    _skillIconContainer;
	public SpriteText			_skillName;
	public VisualEffect         _healFeedback;
    public UIButton             _skillDescriptionButon;
    public UIButton             _healButton;
    public UIButton             _equipButton;
    public UIButton             _trainButton;
    public Transform            _nonSelectedPivot;
    public Transform            _selectedPivot;
    public Transform            _buttonCenterPivot;
    public Transform            _buttonLeftPivot;
    public Transform            _buttonRightPivot;
    public TrainHeroOngoing     _trainHeroOngoing;

	/// <summary>
	/// Receives selection and equip clicks; OnTrainHeroButton also casts it to
	/// MenuArmoryController, so training works only with that listener type.
	/// </summary>
	ContentListListener			_listener;

	CharType					_type;
    public CharType Type
    {
        get { return _type; }
    }

    CharInformation _charInfo;
    public CharInformation CharInfo
    {
        get { return _charInfo; }
    }

	/// <summary>
	/// Source of the current team and of the main/defense choice; set in Init and read by OnEnable,
	/// Update and Refresh, so those rely on Init having run.
	/// </summary>
	TeamDisplay					_teamDisplay;

	public Action<ArmoryContent> TrainEvent;

    /// <summary>
    /// Constantly false, so Init and OnEnable always take their unlocked branch.
    /// </summary>
    public bool IsLocked 
	{ 
		get 
		{
			return false;
		}
	}

    public ContentListListener Listener
    {
        get { return _listener; }
    }

	/// <summary>
	/// Seeds the dead flag without the main-team check that Refresh applies, so the first Refresh
	/// compares against the raw cached state.
	/// </summary>
	void Start() {
		_isHeroDead = CacheLife.IsHeroDead(Type);
	}
	
	void OnEnable() {
		// OnEnable can fire before Init has fetched the hero data; returning here keeps it off
		// fields that Init has not set yet.
		if (_charInfo == null) {
			return;
		}

		if (!IsLocked) 
		{
			Hierarchy.EnsureGameObjectActivity(_lockedLabel, false);
			// Equip shows for heroes not in the current team; on the main team it also needs the
			// hero not to be training.
			Hierarchy.EnsureGameObjectActivity(_equipButton, !IsSelected() && (!IsHeroTraining() || !_teamDisplay.IsMainTeamSelected));
			// The heal button's activity must be set before the train check below, because
			// IsAllowedToTrain reads whether that button is active.
			Hierarchy.EnsureGameObjectActivity(_healButton, _lifeBar.IsHealing && _teamDisplay.IsMainTeamSelected);
			Hierarchy.EnsureGameObjectActivity(_levelBar, false);
			Hierarchy.EnsureGameObjectActivity(_trainButton, IsAllowedToTrain() && _teamDisplay.IsMainTeamSelected);
			Hierarchy.EnsureGameObjectActivity(_trainHeroOngoing, IsHeroTraining() && _teamDisplay.IsMainTeamSelected);
			Hierarchy.EnsureGameObjectActivity(_lifeBar._lifeBar.transform.parent.gameObject, _teamDisplay.IsMainTeamSelected);

			// The life bar matters only for the main team; with Enabled false, UpdateIcons hides
			// both the HP and dead icons.
			_lifeBar.Enabled = _teamDisplay.IsMainTeamSelected;
			_lifeBar.OnEnable();

			// Default layout puts equip on the right and train on the left; heal goes left when it
			// shares the row with equip, and to the center when the hero is in the team and equip
			// is hidden.
			_buttonContainer.transform.localPosition = _nonSelectedPivot.transform.localPosition;
			_equipButton.transform.localPosition = _buttonRightPivot.transform.localPosition;
			_trainButton.transform.localPosition = _buttonLeftPivot.transform.localPosition;
			if (_lifeBar.IsHealing && !IsSelected()) _healButton.transform.localPosition = _buttonLeftPivot.transform.localPosition;
			else _healButton.transform.localPosition = _buttonCenterPivot.transform.localPosition;

			// Equip moves to the center when it stands alone: on the defense team, or on the main
			// team when neither train nor heal is shown. Example: main team, hero at full life and
			// another hero training, so IsAllowedToTrain is false and equip is centered.
			if (!_teamDisplay.IsMainTeamSelected || (!IsAllowedToTrain() && !_lifeBar.IsHealing)) _equipButton.transform.localPosition = _buttonCenterPivot.transform.localPosition;
		}
		else 
		{
			Hierarchy.EnsureGameObjectActivity(_lockedLabel, true);
			Hierarchy.EnsureGameObjectActivity(_buttonContainer.gameObject, false);
			Hierarchy.EnsureGameObjectActivity(_levelBar, false);
			Hierarchy.EnsureGameObjectActivity(_statsContainer, false);
			Hierarchy.EnsureGameObjectActivity(_trainButton, false);
		}
	}

    /// <summary>
    /// Each frame while active, the equip button pieces render only while the team has fewer than 3
    /// heroes, and the disabled-button pieces render whenever the equip renderer is off.
    /// </summary>
    void Update() {
        if (gameObject.active) {
			SetRenderer(_equipButtonPieces, (_teamDisplay.TeamCount < 3));
			SetRenderer(_disabledButton, !_equipButton.renderer.enabled);

            // Once the hero reaches the level cap, the train button is disabled; nothing in this
            // class enables it again.
            if (_charInfo.level >= TBTable.Info.Constants.heroLevelCap && _trainButton.controlIsEnabled) {
                _trainButton.controlIsEnabled = false;
            }
        }
    }

	public void Init(ContentListListener listener, CharType type, TeamDisplay teamDisplay, CharControllerMenuContainer charControllerMenuContainer) {
		_listener = listener;
		_type = type;
		_teamDisplay = teamDisplay;

		// Points this card's own camera at the hero's menu model using the inventory offset.
		CharCameraOffset.AimCameraAtCharacter(_heroCamera.GetComponent<PositionToViewport>(), charControllerMenuContainer.GetCharacterByType(type), type, CameraOffsetType.Inventory);
		// Narrow screens get a wider view. A 4:3 display has an aspect of about 1.333, which is
		// below 1.335, so the orthographic size grows by 30%, for example from 2.0 to 2.6.
		if(Camera.main.aspect < 1.335f) {
			_heroCamera.orthographicSize *= 1.3f;
		}

		_charInfo = CacheTeamInfo.GetCharInformationForHero(_type);
		
		if (!IsLocked) 
		{
			_title.Text = CharInformation.HeroNameAtArmory(_type);

			_levelLabel.Text = _charInfo.level.ToString();
			// The bar label repeats the level, so level 7 gives "LEVEL 7".
			_levelBarLabel.Text = "LEVEL " + _levelLabel.Text;
			_levelBar.SetPercentage(CacheTeamInfo.GetCharInfo(_type).xpRatio);
			_lockedLabel.Text = CharInformation.GetCharUnlockDescription(_type);

			_skillName.Text = GetSkillName();

			// The icon is reparented into the container with its position and scale reset, and
			// moved onto this card's layer.
			GameObject skillIcon = MenuPrefabBank.Instance.GetSkillIcon(_type);
			if(skillIcon != null) {
				skillIcon.transform.parent = _skillIconContainer;
				skillIcon.transform.localPosition = Vector3.zero;
				skillIcon.transform.localScale = Vector3.one;
				skillIcon.layer = gameObject.layer;
			}

			// UIButton calls these by method name, so renaming EquipClicked, SkillDescription or
			// OnTrainHeroButton means changing these strings too.
			_equipButton.scriptWithMethodToInvoke = this;
			_equipButton.methodToInvoke = "EquipClicked";

			_skillDescriptionButon.scriptWithMethodToInvoke = this;
			_skillDescriptionButon.methodToInvoke = "SkillDescription";

			_trainButton.scriptWithMethodToInvoke = this;
			_trainButton.methodToInvoke = "OnTrainHeroButton";

			// Life bar Init wires the heal button and sets Enabled, which the Refresh below needs
			// when it lays out the buttons from the healing state.
			_lifeBar.Init();
			SetArmoryDescription();
		}
		else 
		{
			_title.Text = "???";
			_skillName.Text = string.Empty;
			SetDescription(new Description(DescriptionArea.Mode.None, "???", "Locked"));
		}

		Refresh ();
	}

    public void SetArmoryDescription()
    {
        SetDescription(CharInformation.GetCharDescription(_type));
    }

	/// <summary>
	/// Clearing the target and method name turns equip and train clicks into no-ops; only Init
	/// wires them again.
	/// </summary>
	public void BlockEquipInput() 
	{
        _equipButton.scriptWithMethodToInvoke = null;
        _equipButton.methodToInvoke = string.Empty;
        _trainButton.scriptWithMethodToInvoke = null;
        _trainButton.methodToInvoke = string.Empty;
        _trainButton.controlIsEnabled = false;
	}

	bool _isHeroDead = false;

	/// <summary>
	/// A dead hero counts as dead only while the main team is shown. The team display is refreshed
	/// only when that flag flips, and then the layout is rebuilt through OnEnable.
	/// </summary>
	public void Refresh() {
        bool oldIsHeroDead = _isHeroDead;
        _isHeroDead = CacheLife.IsHeroDead(Type);
        if (!_teamDisplay.IsMainTeamSelected && _isHeroDead) _isHeroDead = false;
        if (oldIsHeroDead != _isHeroDead) _teamDisplay.RefreshHero(Type);
		OnEnable();
    }

    /// <summary>
    /// Rereads the level after training and resets the XP bar to empty before the layout runs
    /// again.
    /// </summary>
    public void UpdateLevelInfo() {
        _charInfo = CacheTeamInfo.GetCharInformationForHero(_type);

        _levelLabel.Text = _charInfo.level.ToString();
        _levelBarLabel.Text = "LEVEL " + _levelLabel.Text;
        _levelBar.SetPercentage(0.0f);

		Refresh ();
    }

	/// <summary>
	/// Tapping the card plays the hero's selection sound, shows its description and reports the
	/// selection to the listener.
	/// </summary>
	protected override void ContentSelected (ref POINTER_INFO info) {
        SoundManager.Instance.PlaySoundEffect(MenuPrefabBank.Instance.GetCharSelectionSound(_type));
        SetArmoryDescription();
		_listener.ContentSelected(this);
	}

	/// <summary>
	/// Fixed display names per hero type; any other type gives an empty name.
	/// </summary>
	string GetSkillName() {
		switch (_type) {
			case CharType.Archer:		return "Fire Rain";
			case CharType.Cannoneer:	return "Bombard";
			case CharType.Healer:		return "Confuse";
			case CharType.Melee:		return "Berserk";
			case CharType.Mounted:		return "Iron Shout";
			case CharType.Pikeman:		return "Pull";
			case CharType.Summoner:		return "Summon";
			case CharType.Wizard:		return "Sunshield";
			default:					return string.Empty;
		}
	}

    /// <summary>
    /// Shows the description of the hero's first skill, so the type must have at least one skill,
    /// then reports this card as selected.
    /// </summary>
    void SkillDescription() {
        SetDescription(SkillIdUtil.GetSkillDescription(SkillIdUtil.GetSkillsForChar(_type)[0]));
		_listener.ContentSelected(this);
	}

	/// <summary>
	/// True when this hero type appears anywhere in the current team array.
	/// </summary>
	bool IsSelected() 
	{
		return Array.Exists<CharType> (_teamDisplay.CurrentTeam, (CharType obj) => obj == _type);
	}

	/// <summary>
	/// Differs from tapping the card only in reporting ButtonClicked instead of ContentSelected to
	/// the listener.
	/// </summary>
	void EquipClicked() {
        SoundManager.Instance.PlaySoundEffect(MenuPrefabBank.Instance.GetCharSelectionSound(_type));
        SetArmoryDescription();
		_listener.ButtonClicked(this);
	}

	/// <summary>
	/// Spawns a train popup from the controller's prefab, binds it to this card, then notifies any
	/// TrainEvent subscribers.
	/// </summary>
	void OnTrainHeroButton()
	{
		GameObject heroTrainPopupPrefab = ((MenuArmoryController) _listener)._trainHeroPopupPrafab;
		GameObject popUpTrainHero = (GameObject)Instantiate(heroTrainPopupPrefab);
		ArmoryTrainHeroPopup trainHeroPopup = popUpTrainHero.GetComponent<ArmoryTrainHeroPopup>();
		trainHeroPopup.Init(this, _type);
        if (TrainEvent != null) TrainEvent(this);
	}

	/// <summary>
	/// Training is offered only to a hero outside the current team whose heal button is hidden, and
	/// only while no hero at all is training; a missing train record counts as no training.
	/// </summary>
	bool IsAllowedToTrain()
	{
		TrainHeroInfo trainHeroInfo = CacheTrainHeroInfo.GetTrainHeroInfo();
		return !IsSelected() && !_healButton.gameObject.active && (trainHeroInfo == null || !trainHeroInfo.IsAnyHeroTraining());
	}

	/// <summary>
	/// A missing train record means this hero is not training.
	/// </summary>
	bool IsHeroTraining()
	{
		TrainHeroInfo trainHeroInfo = CacheTrainHeroInfo.GetTrainHeroInfo();
		return trainHeroInfo != null && trainHeroInfo.IsHeroTraining(_type);
	}

	/// <summary>
	/// Spawns the level-up particles under the anchor on the GUI layer, shrinks them to 0.0075 of
	/// the prefab scale, plays their animation, removes them after 2 seconds and plays the level-up
	/// sound.
	/// </summary>
	public void SetupLevelUpFX(Transform effectsAnchor)
	{
		GameObject levelUpEffect = Instantiate(PrefabBank.Instance.particles.levelUpArmory) as GameObject;
		Hierarchy.SetLayerRecursively(levelUpEffect, CollisionLayers.GUI);
		Hierarchy.ParentToAndResetLocals(levelUpEffect.transform, effectsAnchor);
		levelUpEffect.transform.localScale *= 0.0075f;
		levelUpEffect.animation.Play();
        Destroy(levelUpEffect, 2.0f);
		SoundManager.Instance.PlaySoundEffect(PrefabBank.Instance.prefabBankSound.levelUpSFX, false);
	}
}
