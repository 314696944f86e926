/*
 * Runs the popup for training one hero. Init reads the level caps, spawns the hero model, fills
 * the labels and buttons, and plays the in-animation. A silver or gold button first checks that
 * the price is affordable; then TrainCoroutine syncs the party if the hero is in the initial team
 * and sends the train request. Successful gold training plays the level-up effect and either
 * refreshes the popup for the next level or closes it at the cap, while silver closes at once.
 * Closing plays the out-animation, then updates the card's level info and destroys the popup.
 */
using System.Collections;
using UnityEngine;

public class ArmoryTrainHeroPopup : MonoBehaviour {
	public Transform _heroAnchor;
	public GameObject _constraintsFeedback;
	public SpriteText _heroNameLabel;
	public SpriteText _durationLabel;
	public DoubleFillBar _levelBar;
	public CurrencyField _trainSilverButton;
	public CurrencyField _trainGoldButton;
    public UIButton _closeButton;
	/// <summary>
	/// Overwritten in Init from the global hero cap; being a float, it makes the level bar ratios
	/// divide as floats.
	/// </summary>
	public float MAX_HERO_LEVEL = 0;
	/// <summary>
	/// Overwritten in Init from the armory building's training cap.
	/// </summary>
	public int MAX_TRAIN_PER_BUILDING_LEVEL = 0;
    public SpriteText _constraintMessage;

	private SchemaTBTableTrainHero _trainValues;
	private int _heroLevel;
	private string _charId;
    private CharType _charType;
	private ArmoryContent _armoryContent;
	/// <summary>
	/// Set while a request runs so repeated taps are ignored; SetupInfo clears it.
	/// </summary>
	private bool _blockInput;
	private InOutAnimation _inOutAnimation;

	void Awake() {
		// Registers with the popup manager for the popup's lifetime; OnDestroy unregisters it.
		PopupManager.Instance.RegisterPopup(this, true, true);
		_blockInput = false;
	}

	void OnDestroy() {
		PopupManager.UnregisterPopup(this);
	}

    public void Init(ArmoryContent armoryContent, CharType charType) {
        _charType = charType;
        // Both caps must be set before SetupInfo, since the level bar and the button states are
        // computed from them.
        MAX_HERO_LEVEL = TBTable.Info.Constants.heroLevelCap;
        // Takes the first armory entry's current level to look up its training cap.
        UpgradeableWrapper<SchemaArmoryFloor> specificInfo = CacheHomeCastle.GetBuildingSpecificInfos().Armory[0];
        SchemaTBTableBuilding.SchemaArmory building = TBTable.Info.Building.GetBuilding(specificInfo.current) as SchemaTBTableBuilding.SchemaArmory;
        MAX_TRAIN_PER_BUILDING_LEVEL = building.trainingLevelCap;
        _armoryContent = armoryContent;
        _charId = CentralCache.info.completeCharInfos[_charType]._id;
		InstantiateHero();
        SetupInfo();
        _inOutAnimation = GetComponent<InOutAnimation>();
        _inOutAnimation.EventOutAnimationFinished += OnOutAnimationFinished;
        _inOutAnimation.SampleInAnimationStart();
        _inOutAnimation.PlayInAnimation(0.0f);
    }

    /// <summary>
    /// Checked again at click time against the live level, so a cap reached since the popup opened
    /// blocks the request.
    /// </summary>
    private bool IsAllowedToTrain() {
        return CacheTeamInfo.GetCharInformationForHero(_charType).level < MAX_TRAIN_PER_BUILDING_LEVEL;
    }

	private void SetupInfo() {
		_blockInput = false;
		_heroLevel = CacheTeamInfo.GetCharInformationForHero(_charType).level;
		_trainValues = SchemaTBTableTrainHero.GetHeroTrainingValues(_heroLevel);

		_heroNameLabel.Text = CharInformation.HeroNameAtArmory(_charType);
		// Hours convert to whole seconds, so 1.5 hours gives 5400.
		_durationLabel.Text = TimeUtil.SecondsToString((int) (_trainValues.timeInHours * 3600));
		SetupLevelBar();
		SetupButtons();
		SetupConstraints();
	}

    /// <summary>
    /// Unsubscribes before destroying, so the animation event keeps no handler for a destroyed
    /// popup.
    /// </summary>
    private void OnOutAnimationFinished() {
        _inOutAnimation.EventOutAnimationFinished -= OnOutAnimationFinished;
        _armoryContent.UpdateLevelInfo();
        Destroy(gameObject);
    }

    private void OnCloseButton() {
        _inOutAnimation.PlayOutAnimation(0.0f);
    }

    private void OnTrainSilverButton() {
        if (_blockInput || !IsAllowedToTrain()) return;
        Price price = new Price(Currency.Silver, _trainValues.costInSilver);
		CurrencyAmount missingValue = CacheTeamInfo.AmountMissingToPay(price);
		if (missingValue != null) {
			NotEnoughResourcesPopup notEnoughResourcesPopup = Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
			// The silver popup gets a retry callback that reruns this handler; the gold popup does
			// not.
			notEnoughResourcesPopup.Init(missingValue, delegate { OnTrainSilverButton(); }, AnalyticsLogger.SilverSpentEvents.TrainHero);
			return;
		}
		
        SingleServerRequest trainRequest = new TrainHeroRequest(_charId, price);
        StartCoroutine(TrainCoroutine(trainRequest, price));
    }

    private void OnTrainGoldButton() {
        if (_blockInput || !IsAllowedToTrain()) return;
        Price price = new Price(Currency.Gold, _trainValues.costInGold);
		CurrencyAmount missingValue = CacheTeamInfo.AmountMissingToPay(price);
		if (missingValue != null) {
			NotEnoughResourcesPopup notEnoughResourcesPopup = Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
			notEnoughResourcesPopup.Init(missingValue, null, AnalyticsLogger.GoldSpentEvents.TrainHero);
			return;
		}
		
		PrefabBank.Instance.ShowPurchaseFeedback(_trainGoldButton.transform.position);
        SingleServerRequest trainRequest = new CompleteGoldHeroTrainingRequest(_charId, price);
        StartCoroutine(TrainCoroutine(trainRequest, price));
    }

    private IEnumerator TrainCoroutine(SingleServerRequest trainRequest, Price price) {
        // Input stays blocked for the whole request chain.
        _blockInput = true;
		// When the hero is in the initial team, the party is saved to the server first and the
		// controller's saved team is updated before the training request is queued.
		if (TeamUpdateNeeded()) {
			SetPartyMemberRequest updateRequest = new SetPartyMemberRequest(true); 
			RequestQueue.Instance.Add(updateRequest);
			yield return StartCoroutine(updateRequest.WaitForCompletion());
			((MenuArmoryController) _armoryContent.Listener).UpdateSavedTeam();
		}
        RequestQueue.Instance.Add(trainRequest);
		yield return StartCoroutine(trainRequest.WaitForCompletion());

		if (trainRequest.WasSuccessful()) {
            // Gold completes the level at once, so the level is read again; below the cap the
            // popup is rebuilt for the next level, otherwise it waits 2 seconds for the effect and
            // then closes.
            if (price.currency == Currency.Gold) {
                _armoryContent.SetupLevelUpFX(_heroAnchor);
			    _heroLevel = CacheTeamInfo.GetCharInformationForHero(_charType).level;
			    if (_heroLevel < MAX_HERO_LEVEL) {
                    SetupInfo();
                }
				// Close the panel since hero reached max level
                else {
					yield return new WaitForSeconds(2.0f);
					OnCloseButton();
                }
            }
            else {
                OnCloseButton();
            }
        }
    }
	
	/// <summary>
	/// Looks up the hero type by id and reports whether it appears in the controller's initial
	/// team.
	/// </summary>
	private bool TeamUpdateNeeded() {
		bool teamUpdateNeeded = false;
		CharType[] team =  ((MenuArmoryController) _armoryContent.Listener).InitialTeam;
		CharType charType = CacheTeamInfo.GetCharInfoById(_charId).charType;
		foreach(CharType teamCharType in team) {
			if (teamCharType == charType) {	
				teamUpdateNeeded = true;
				break;
			}
		}
		return teamUpdateNeeded;
	}
	
	private void SetupButtons() {
		_trainSilverButton.SetupForCurrency(Currency.Silver, _trainValues.costInSilver);
		_trainGoldButton.SetupForCurrency(Currency.Gold, _trainValues.costInGold);
		
		UIButton trainSilverButton = _trainSilverButton.gameObject.GetComponent<UIButton>();
        trainSilverButton.scriptWithMethodToInvoke = this;
        trainSilverButton.methodToInvoke = "OnTrainSilverButton";
		
		UIButton trainGoldButton = _trainGoldButton.gameObject.GetComponent<UIButton>();
        trainGoldButton.scriptWithMethodToInvoke = this;
        trainGoldButton.methodToInvoke = "OnTrainGoldButton";

        _closeButton.scriptWithMethodToInvoke = this;
        _closeButton.methodToInvoke = "OnCloseButton";
	}
	
	private void SetupLevelBar() {
		_levelBar.SetText(string.Format("{0} + 1", _heroLevel));
		// The fill is the current level over the cap and the back fill is the next level over the
		// cap, so level 5 with cap 20 gives 0.25 and 0.3.
		_levelBar.SetPercentage(_heroLevel / MAX_HERO_LEVEL);
		_levelBar.SetFillBackPercentage((_heroLevel + 1f) / MAX_HERO_LEVEL);
	}
	
	private void SetupConstraints() {
		BuildingFloorInfo armoryFloorInfo = CacheHomeCastle.GetBuildingBasicInfo(BuildingType.Armory).GetFloorInfo(0);
		int armoryLevel = armoryFloorInfo.schemaBuildingFloors.current.level;
		bool isAllowedToTrain = _heroLevel < MAX_TRAIN_PER_BUILDING_LEVEL;
		// The message text is a format string whose {0} receives the next armory level, so armory
		// level 3 shows 4.
		_constraintMessage.text = string.Format(_constraintMessage.text, armoryLevel + 1);
		// Shows the constraint and disables both train buttons when the hero is at or above the
		// armory's training cap.
		Hierarchy.EnsureGameObjectActivity(_constraintsFeedback, !isAllowedToTrain);
		
		UIButton trainGoldButton = _trainGoldButton.gameObject.GetComponent<UIButton>();
		trainGoldButton.controlIsEnabled = isAllowedToTrain;
		
		UIButton trainSilverButton = _trainSilverButton.gameObject.GetComponent<UIButton>();
		trainSilverButton.controlIsEnabled = isAllowedToTrain;
	}
	
	private void InstantiateHero() {
        //instance hero
        CharInformation charInfo = CacheTeamInfo.GetCharInformationForHero(_charType);
		GameObject heroModel = Instantiate(PrefabBankChar.Instance.GetPlayerCharPrefab(_charType)) as GameObject;
		
		Hero hero = heroModel.GetComponent<Hero>();
		hero.invertModel = false;
		hero.InitOutBattle(charInfo.GetCharStats(), charInfo.inventory, false);
        Hierarchy.ParentToAndResetLocals(heroModel.transform, _heroAnchor.transform);
        // The model is enlarged fivefold and moved to the GUI layer for display in the popup.
        heroModel.transform.localScale *= 5.0f;
        Hierarchy.SetLayerRecursively(heroModel, CollisionLayers.GUI);
	}
}
