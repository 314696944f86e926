/*
 * Builds and runs the end-of-battle results screen: it makes one card each for victory or defeat,
 * honor, loot, mission progress, silver, stone and each dead hero, then either slides them into a
 * scroll list one by one or adds them all at once. When victory loot is still hidden, a card board
 * is set up and its draw-completed event calls Refresh, which runs Init again with revealItem true
 * so the loot card shows what was drawn. The deaths overload of Init must run first, since only it
 * fills _deaths and _hasMission. Every button goes through ClosePopup: if cards are still
 * unflipped the first press starts flipping, and a later press sets CloseClicked and the EndFlow
 * for that button.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class ResultScreen : MonoBehaviour
{
	public UIScrollList _scrollList;
	public GameObject _awardContent;
	public GameObject _victoryContent;
	public GameObject _defeatContent;
	public GameObject _deadHeroContent;
	public GameObject _equipItemContent;
	public GameObject _missionContent;
	public GameObject _eventContent;

	/// <summary>
	/// Card instance and its anchor
	/// </summary>
	
	public CardBoard _cardBoardPrefab;
	public Transform _cardBoardAnchor;
	private CardBoard _cardBoard;
	public LootContainerBank _iconBank;
	public ItemIconBank _itemIconBank;
	/// <summary>
	/// Set to zero during a tutorial battle, so that mode shows no resources.
	/// </summary>
	public CurrencyLabel[] _currencyLabels;

	/// <summary>
	/// User buttons and their effects
	/// </summary>
	public GameObject _worldMapButtonFx;
	public UIButton _worldMapButton;
	public GameObject _castleButtonFx;
	public UIButton _castleButton;

	public InOutAnimation _buttonsAnimation;

	public const float MERCENARY_ICONS_SCALE = 0.3f;
	public const float SCROLL_ICONS_SCALE = 0.7f;

	public SoundData _cardEntranceSound;
	public AudioClip _questCounterCardSound;

	public UIButton _bannerButton;

	/// <summary>
	/// Flow data
	/// </summary>
	private bool _victory;
	private bool _isPVE;
	private bool _closeButtonClicked = false;  //Prevents being clicked multiple times
	private bool _hadFlipedCard = false;  //Close button state
	private IngameModeDescriptor _gameMode;
	private bool _autoFlip = false;
	private bool _revealItem = false;
	private bool _hasMission = false;
	private int _xp;
	private int _silver;
	private int _stone;
	private int _honor;
	private int _bonusHonor;
	private int _victoryType;
	private string[] _victoryReasons;
	private BannerType _banner;
	
	/// <summary>
	/// Data
	/// </summary>
	private CharType[] _deaths;
	private LootBag _loot;
	private AwardContent _awardContentInstance;

	public CharType[] Deaths { get { return _deaths; } }

	public LootBag Loot { get { return _loot; } }

	public AwardContent AwardContent { get { return _awardContentInstance; } }

	public EndFlow EndFlow { get; protected set; }

	public UIButton CastleButton { get { return _castleButton; } }

	void Start()
	{
		InputInfo.MultiTouchEnabled = false;
	}

	/// <summary>
	/// Entry point that fills _deaths and _hasMission, which the shorter overload reads but never
	/// sets. A mission card is possible only on victory. Refresh calls the shorter overload, so
	/// _deaths keeps any heroes removed by resurrection.
	/// </summary>
	public void Init(IngameModeDescriptor gameMode, bool victory, string[] victoryReasons, bool isPVE, int xp, int silver, int stone, int honor, int bonusHonor, LootBag loot, bool revealItem, List<CharType> deaths, int victoryType, BannerType banner)
	{
		_deaths = deaths.ToArray();
		_hasMission = victory && HasMission( gameMode );
		Init(gameMode, victory, victoryReasons, isPVE, xp, silver, stone, honor, bonusHonor, loot, revealItem, victoryType, banner);
	}
	
	public void Init(IngameModeDescriptor gameMode, bool victory, string[] victoryReasons, bool isPVE, int xp, int silver, int stone, int honor, int bonusHonor, LootBag loot, bool revealItem, int victoryType, BannerType banner)
	{
		_gameMode = gameMode;
		_victory = victory;
		_isPVE = isPVE;
		_xp = xp;
		_silver = silver;
		_stone = stone;
		_honor = honor;
		_bonusHonor = bonusHonor;
		_loot = loot;
		_victoryType = victoryType;
		_victoryReasons = victoryReasons;
		_banner = banner;
		_revealItem = revealItem;
		
		//instantiate card board prefab
		if(_cardBoard == null)
		{
			// The board is created only once and reused when Refresh runs Init again.
			_cardBoard = Instantiate(_cardBoardPrefab) as CardBoard;
			Hierarchy.ParentToAndResetLocals(_cardBoard.transform, _cardBoardAnchor);
		}
		
		// Must run after the board exists, because InitCards hides it on defeat or when there is
		// no loot.
		List<GameObject> contents = InitCards(revealItem);

		//Clear Resource dispayed
		if (gameMode.mode == IngameMode.TutorialBattle)
		{
			foreach (CurrencyLabel label in _currencyLabels)
				label.SetCurrencyValue(0);
		}
		
		//Show the scroll list
		_scrollList.gameObject.SetActiveRecursively(true);
		
		// The first Init animates the cards. The Refresh path, with revealItem true, rebuilds the
		// list without delay.
		if(!revealItem)
		{
			StartCoroutine(CardsAnimation(contents));
		}
		else
		{
			AddCardsInstantly(contents);
		}
		
		InitButtons();

		//Banner
		if (banner != BannerType.None)
		{
			_bannerButton.gameObject.SetActiveRecursively(true);
			_bannerButton.GetComponent<ResultBanner>().Init( banner );
		}
		else
		{
			_bannerButton.gameObject.SetActiveRecursively(false);
		}
	}

	void InitButtons()
	{
		// Buttons get their handlers only when nothing is left to flip: no loot, loot already
		// revealed, or defeat. Otherwise they stay unwired until Refresh. DeadHeroContent also
		// calls this after a resurrection, which can change the alive-hero count.
		if (!IsLootAvailable( _loot ) || _revealItem || !_victory)
		{
			if( !_buttonsAnimation.InPlayed )
				_buttonsAnimation.PlayInAnimation( 0.0f );
			
			_worldMapButton.scriptWithMethodToInvoke = this;
			_worldMapButton.methodToInvoke = "OnWorldMapButton";
			_castleButton.scriptWithMethodToInvoke = this;
			_castleButton.methodToInvoke = "OnCastleButton";
			_bannerButton.scriptWithMethodToInvoke = this;
			_bannerButton.methodToInvoke = "OnBannerButton";

			TeamController team = LevelManager.GetInstance().team;
			// World Map is enabled only with at least one living hero, outside the tutorial
			// battle, and with no castle or tavern build tutorial pending. Otherwise the effect
			// moves to the castle button.
			if( team.AliveHeroesNumber() >= 1 && _gameMode.mode != IngameMode.TutorialBattle && 
				!CacheTutorial.CanInitTutorialAtHomeCastle() &&  //We don't want to show "World Map" button as default, if we have Tutorials to init back at Castle
				!TutorialTavern.CanInitTutorial(TavernTutorialType.Build)) //We might need Tutorial to be init back at the Castle. Lets keep that in mind.
			{
				_worldMapButton.controlIsEnabled = true;
				if( !_worldMapButtonFx.active )
					_worldMapButtonFx.SetActiveRecursively(true);
				if( _castleButtonFx.active )
					_castleButtonFx.SetActiveRecursively(false); 
			}
			else
			{
				_worldMapButton.controlIsEnabled = false;
				if( _worldMapButtonFx.active )
					_worldMapButtonFx.SetActiveRecursively(false);
				if( !_castleButtonFx.active )
					_castleButtonFx.SetActiveRecursively(true);
			}
		}
	}

	//Init all the cards
	List<GameObject> InitCards(bool revealItem)
	{
		// The order of insertion into this list is the display order of the cards.
		List<GameObject> contents = new List<GameObject>();
				
		if(_victory)
		{
			//Victory content
			contents.Add(Instantiate(_victoryContent) as GameObject);
			contents.Last().GetComponent<VictoryContent>().Init(this, _isPVE, _victoryType, _victoryReasons, !revealItem);
		}
		else
		{
			contents.Add(Instantiate(_defeatContent) as GameObject);
			_cardBoard.gameObject.SetActiveRecursively(false);
			// A defeat has no cards to flip, so the first close press closes the screen.
			_hadFlipedCard = true;
		}
		
		//Honor awards
		if (_honor < 0 && CachePVP.GetPlayerHonor() < Mathf.Abs(_honor))
			_honor = CachePVP.GetPlayerHonor() * -1; // Make sure the player won't lose more honor than he got.

		// After the clamp above, a player holding 30 honor with _honor at -50 ends up with -30. A
		// result of zero adds no honor card.
		if (_honor != 0)
		{
			contents.Add(Instantiate(_awardContent) as GameObject);
			contents.Last().GetComponent<AwardContent>().Init(this, SurpriseItem.Honor, _honor, _bonusHonor);
		}
		
		if (_victory)
		{
			if( IsLootAvailable( _loot ) )
			{
				if(!revealItem)
				{
					// The pane counts as event loot only when an event is running (id above 0) and
					// the stage name contains the event region's name.
					bool isEventLootPane = CacheThemedSeason.GetCurrentEventId() > 0 && _gameMode.stage.ToString().Contains( CacheThemedSeason.GetCurrentEventRegion().ToString() );
					
					_awardContentInstance = ( Instantiate( _awardContent ) as GameObject ).GetComponent<AwardContent>();
					// A value of -1 instead of 0 marks the event pane. CreateLootContainerInstance
					// treats a negative index as the current event's container.
					_awardContentInstance.Init(this, SurpriseItem.Bag, ( isEventLootPane ? -1 : 0 ), 0);
					contents.Add( _awardContentInstance.gameObject );

					SurpriseItem[] icons = CardBoard.QuestEndLootIcons;
					// Event icons are used only while the player does not yet own the event pet.
					if( isEventLootPane && !CacheTeamInfo.HasPet( CacheThemedSeason.GetCurrentEventPet() ) )
						icons = CardBoard.QuestEndEventLootIcons;

					_cardBoard.Init(_loot, icons, true, isEventLootPane);

					// Refresh removes this handler again, so the draw completion rebuilds the
					// screen only once.
					_cardBoard.OnDrawCompleted += this.Refresh;
				}
				else
				{
					// Revealed equipment gets its own card and marks the inventory as changed. Any
					// other item uses an award card whose value is the mercenary's char type as a
					// number, else the loot's desc value, else 0.
					if (_loot.Item == SurpriseItem.Equipment)
					{
						EquipItemContent content = (Instantiate(_equipItemContent) as GameObject).GetComponent<EquipItemContent>();
						content.Init(this);
						contents.Add(content.gameObject);
						CacheTeamInfo.InventoryDirty = true;
					}
					else
					{
						_awardContentInstance = ( Instantiate( _awardContent ) as GameObject ).GetComponent<AwardContent>();
						
						float value = 0;
						if (_loot.Item == SurpriseItem.Mercenary)
							value = (int)_loot.MercenaryDescription.charInfo.charType;
						else if (_loot.desc != null)
							value = _loot.desc.value;
						_awardContentInstance.Init(this, _loot.Item, value, 0);
						contents.Add( _awardContentInstance.gameObject );
					}
				}

				// The loot still has to be flipped, so the first close press starts flipping
				// instead of closing.
				_hadFlipedCard = false;
			}
			else
			{
				// With no loot to draw, the board is hidden and closing is allowed at once.
				_cardBoard.gameObject.SetActiveRecursively(false);
				_hadFlipedCard = true;
				_awardContentInstance = null;
			}
		}

		if( _hasMission )
		{
			Mission mission = CacheMission.GetMission( _gameMode._missionId );
			contents.Add( Instantiate( _missionContent ) as GameObject );
			contents.Last().GetComponent<MissionContent>().Init( mission.CurrentAmount, mission.TotalRequired, mission.Title );
		}

		if (_silver > 0)
		{
			contents.Add(Instantiate(_awardContent) as GameObject);
			contents.Last().GetComponent<AwardContent>().Init(this, SurpriseItem.Silver, _silver, 0);
		}
			
		
		if (_stone > 0)
		{
			contents.Add(Instantiate(_awardContent) as GameObject);
			contents.Last().GetComponent<AwardContent>().Init(this, SurpriseItem.Stone, _stone, 0);
		}
		
		// One card per dead hero. Each card's resurrection callback removes that hero from
		// _deaths, and its InitButtons callback refreshes the buttons.
		for (int i = 0; i < _deaths.Length; i++)
		{
			contents.Add(Instantiate(_deadHeroContent) as GameObject);
			DeadHeroContent content = contents.Last().GetComponent<DeadHeroContent>();
			content.Init(_deaths[i], InitButtons);
			content.EventHeroRessurected = OnHeroRessurected;
		}
		
		return contents;
	}	

	/// <summary>
	/// A missing or empty mission id means no mission. A CompleteQuest mission counts only if it
	/// validates against this level, stage, mode and party. Every other mission type counts.
	/// </summary>
	bool HasMission( IngameModeDescriptor imd )
	{
		if( string.IsNullOrEmpty( imd._missionId ) )
			return false;

		Mission mission = CacheMission.GetMission(imd._missionId);
		
		if( mission.Type == CacheMission.MissionType.CompleteQuest )
			return (mission as MissionCompleteQuest).Validate( imd.level, imd.stage, imd.mode, CacheTeamInfo.GetCharTypesInParty() );
	
		return true;
	}

	void OnHeroRessurected(CharType hero)
	{
		// Removes every entry equal to the revived hero. Heroes that stay dead keep their indices
		// shifted for the DeadHero icon lookup.
		_deaths = _deaths.Where((CharType h) => h != hero).ToArray();
	}
	
	/// <summary>
	/// ClearList discards the cards from an earlier Init before the new ones are added. Dead hero
	/// cards accept input at once here, but only after the animation has finished in
	/// CardsAnimation.
	/// </summary>
	void AddCardsInstantly(List<GameObject> contents)
	{
		_scrollList.ClearList(true);
		
		foreach (GameObject content in contents)
		{
			_scrollList.AddItem(content);
			
			if( content != null && content.GetComponent<DeadHeroContent>() != null )
				content.GetComponent<DeadHeroContent>().InputEnabled = true;
		}
	}

	/// <summary>
	/// While true, Update keeps pulling the scroll list toward its end.
	/// </summary>
	private bool _animationPlaying;
	public bool AnimationPlaying { get { return _animationPlaying; } }

	/// <summary>
	/// Parks every card to the right, waits 0.5 s, then adds the cards one at a time, each with a
	/// 0.6 s slide and a 0.5 s pause. Three cards take about 0.5 + 3 × 1.1 = 3.8 s. Null entries
	/// are skipped.
	/// </summary>
	IEnumerator CardsAnimation(List<GameObject> contents)
	{
		_animationPlaying = true;
		_scrollList.ClearList(true);

		//Hide contents first
		foreach( GameObject card in contents ) 
			card.transform.position = Vector3.right * 4; //Hide the cards right

		//Move up one by one with pause
		yield return new WaitForSeconds( 0.5f );

		foreach( GameObject card in contents )
		{
			if( card != null )
			{
				yield return StartCoroutine( SingleCardAnimation( card ) );
				yield return new WaitForSeconds( 0.5f );
			}
		}

		foreach (GameObject content in contents)
		{
			if( content != null && content.GetComponent<DeadHeroContent>() != null )
				content.GetComponent<DeadHeroContent>().InputEnabled = true;
		}

		_animationPlaying = false;

		_scrollList.ScrollPosition = 1.0f;
	}

	/// <summary>
	/// Adds the card to the list and plays the mission-counter sound or the normal entrance sound.
	/// A card without a ResultContent is added without sliding. The loop also stops if the card is
	/// destroyed partway through.
	/// </summary>
	IEnumerator SingleCardAnimation( GameObject card )
	{
		const float kMaxAnimationDuration = 0.6f;

		_scrollList.AddItem( card );

		if( card.GetComponent<MissionContent>() != null )
			SoundManager.Instance.PlaySoundEffect( _questCounterCardSound, false );
		else
			SoundManager.Instance.PlaySoundEffect( _cardEntranceSound );

		if( card.GetComponent<ResultContent>() == null ) yield break;

		float time = 0.0f;
		while( time < kMaxAnimationDuration && card != null )
		{
			//Yt curve
			float t = time  / kMaxAnimationDuration;
			float yt = Curve(t);

			// The offset shrinks from 1.4 to near 0. At t = 0.5, Curve gives about 0.1525, so the
			// offset is about 0.21.
			card.GetComponent<ResultContent>().SetXOffset( 1.4f * yt );
			
			time += Time.deltaTime;
			yield return null;
		}

		// Snaps the card to exactly 0, since the last frame usually stops short of t = 1.
		if( card != null )
			card.GetComponent<ResultContent>().SetXOffset( 0 );
	}

	/// <summary>
	/// Polynomial written in Horner form, with Curve(0) = 1 and Curve(1) = -1.6 + 3.86 - 1.6 - 1.66
	/// + 1 = 0.
	/// </summary>
	float Curve( float x ){
		return (((-1.6f * x + 3.86f ) * x - 1.6f)*x - 1.66f)*x + 1f;
	}
	
	/// <summary>
	/// Nothing happens when there is no loot, the loot type is NONE, or the mode is the tutorial
	/// battle. Otherwise the loot's stone or silver value is added to the matching total.
	/// </summary>
	void OnDestroy()
	{
		if(_loot == null || _loot.type == LootBag.eType.NONE || _gameMode.mode == IngameMode.TutorialBattle)
			return;
		
		if (_loot.Item == SurpriseItem.Stone)
			_stone += (int)_loot.desc.value;
		
		if (_loot.Item == SurpriseItem.Silver)
			_silver += (int)_loot.desc.value;
		
		
	}
	/// <summary>
	/// Unsubscribes, then stops all running coroutines so a half-played CardsAnimation cannot add
	/// cards to the rebuilt list. It then rebuilds with revealItem true.
	/// </summary>
	public void Refresh()
	{
		_cardBoard.OnDrawCompleted -= this.Refresh;
		StopAllCoroutines();
		_animationPlaying = false;

		Init(_gameMode, _victory, _victoryReasons, _isPVE, _xp, _silver, _stone, _honor, _bonusHonor, _loot, true, _victoryType, _banner);
		// Set after Init, because InitCards resets this flag to false whenever loot exists.
		_hadFlipedCard = true;
		
		// When flipping was started by a close press, the screen closes by itself one second
		// later.
		if(_autoFlip)
			StartCoroutine(QuitCoroutine());
	}
	
	// Update is called once per frame
	public void Update() 
	{
		// The button state is set again every frame from controlIsEnabled, which InitButtons can
		// change at any time.
		if( !_worldMapButton.controlIsEnabled )
			_worldMapButton.SetState( (int)UIButton.CONTROL_STATE.DISABLED );
		else
			_worldMapButton.SetState( (int)UIButton.CONTROL_STATE.NORMAL );
		
		if (_animationPlaying)
		{
			// Moves halfway toward the end each frame, for example 0.2, then 0.6, then 0.8.
			_scrollList.ScrollPosition = Mathf.Lerp(_scrollList.ScrollPosition, 1.0f, 0.5f);
		}
	}
	
	IEnumerator QuitCoroutine()
	{
		yield return new WaitForSeconds(1.0f);
		_closeButtonClicked = true;
	}

	public bool CloseClicked { get { return _closeButtonClicked; } }

	/// <summary>
	/// While true, ClosePopup ignores every button press.
	/// </summary>
	public bool CloseButtonBlocked { get; set; }
	
	/// <summary>
	/// Once cards are flipped, a press closes the screen. Otherwise the first press turns on
	/// auto-flip: it shows the card board in place of the scroll list if the board is inactive, or
	/// flips the remaining cards. Later presses do nothing until Refresh sets _hadFlipedCard.
	/// </summary>
	void ClosePopup()
	{
		if (!CloseButtonBlocked)
		{
			//Close the popup if we have completed flipping cards. Otherwise just start flipping.
			if(_hadFlipedCard)
			{
				_closeButtonClicked = true;
			}
			else if(!_autoFlip)
			{
				_autoFlip = true;
				
				if( !_cardBoard.gameObject.active )
				{
					_scrollList.gameObject.SetActiveRecursively(false);
					_cardBoard.ShowCards( true );					 
				}
				else
					_cardBoard.AutoFlip();
			}
		}
	}
	
	/// <summary>
	/// EndFlow is set only when this press actually closed the screen, not when it only started
	/// flipping.
	/// </summary>
	void OnCastleButton()
	{
		ClosePopup();
		if(_closeButtonClicked)
			EndFlow = global::EndFlow.HomeCastle;
	}
	void OnWorldMapButton()
	{
		ClosePopup();
		if(_closeButtonClicked)
			EndFlow = global::EndFlow.WorldMap;
	}

	/// <summary>
	/// Chest and Scroll banners lead to the Bazaar. Any other banner except None leads to
	/// GoldSeller. The click is logged only when the screen closes.
	/// </summary>
	void OnBannerButton()
	{
		ClosePopup();
		if(_closeButtonClicked && _banner != BannerType.None)
		{
			if( _banner == BannerType.Chest || _banner == BannerType.Scroll )
				EndFlow = global::EndFlow.Bazaar;
			else
				EndFlow = global::EndFlow.GoldSeller;

			AnalyticsManager.Instance.Logger.LogClickBanner( _banner );
		}
	}
	
	/// <summary>
	/// Swaps the scroll list for the card board, passing false where ClosePopup passes true.
	/// </summary>
	void ItemButton()
	{
		_scrollList.gameObject.SetActiveRecursively(false);
		_cardBoard.ShowCards(false);
	}
	
	public GameObject GetEquipmentIcon(Item item)
	{
		return _itemIconBank.GetIconForItem(item, item.charType, true, true);
	}

	public LootContainerModel CreateLootContainerInstance( int index)
	{
		return CreateLootContainerInstance(index, null);
	}

	/// <summary>
	/// A negative index selects the current event's container model, and any other index selects a
	/// model from the bank. The icon is passed to Setup even when it is null.
	/// </summary>
	public LootContainerModel CreateLootContainerInstance( int index, GameObject icon)
	{
		LootContainerModel model = null;

		if( index < 0 )
			model = _iconBank.GetEventLootContainerModelInstance( CacheThemedSeason.GetCurrentEventId() );
		else
			model = _iconBank.GetLootContainerModelInstance( index );

		model.Setup( icon );

		return model;
	}
	
	public GameObject GetSurpriseItemIcon(SurpriseItem item)
	{
		return GetSurpriseItemIcon(item, 0);
	}

	/// <summary>
	/// The index selects the mercenary icon, or for DeadHero the entry in _deaths. DeadHero builds
	/// a character model, initialised out of battle, on the GUI layer. Item types not handled here
	/// return null.
	/// </summary>
	public GameObject GetSurpriseItemIcon(SurpriseItem item, int index)
	{
		switch(item)
		{
		case SurpriseItem.Gift:
			return IconBankManager.Instance.GetResoucesIcon( ResourcesIconType.Gift, 0 );
		case SurpriseItem.Stone:
			return IconBankManager.Instance.GetResoucesIcon( ResourcesIconType.Stone, 0 );
		case SurpriseItem.Silver:
			return IconBankManager.Instance.GetResoucesIcon( ResourcesIconType.Silver, 0 );
		case SurpriseItem.Honor:
			return IconBankManager.Instance.GetResoucesIcon( ResourcesIconType.Honor, 0 );
		case SurpriseItem.Gold:
			return IconBankManager.Instance.GetResoucesIcon( ResourcesIconType.Gold, 0 );
		case SurpriseItem.Scroll:
			return IconBankManager.Instance.GetResoucesIcon( ResourcesIconType.Scroll, 0 );
		case SurpriseItem.Food:
			return IconBankManager.Instance.GetResoucesIcon( ResourcesIconType.Food, 0 );
		case SurpriseItem.Mercenary:
		{
			GameObject mercIcon =  IconBankManager.Instance.GetMercenaryIcon(index, false);
			mercIcon.transform.localScale = Vector3.one * MERCENARY_ICONS_SCALE;
			return mercIcon;
		}
		case SurpriseItem.DeadHero:
		{
			GameObject icon = Instantiate(PrefabBankChar.Instance.GetPlayerCharPrefab(_deaths[index])) as GameObject;
			icon.GetComponent<CharController>().InitOutBattle(new CharStats(), new Inventory(), true);
			
			Hierarchy.SetLayerRecursively(icon, CollisionLayers.GUI);
			return icon;	
		}
		case SurpriseItem.Pet:
			return IconBankManager.Instance.GetPetSpriteIcon( CacheThemedSeason.GetCurrentEventPet() );

		default:
			return null;
		}
	}

	public bool IsInCardBoardState()
	{
		return _cardBoard != null && _cardBoard.IsActive();
	}

	/// <summary>
	/// Gift and Invalid items count as no loot, just like a null bag or the NONE type.
	/// </summary>
	bool IsLootAvailable( LootBag loot )
	{
		return loot != null && loot.type != LootBag.eType.NONE && loot.Item != SurpriseItem.Invalid && loot.Item != SurpriseItem.Gift;
	}

}
