/*
 * Runs a pick-a-card loot reveal. Init builds eight cards from a reward list, marks the card whose
 * type matches the LootBag as the reward card, shuffles the cards and lays them out in two rows of
 * four. ShowCards starts a chain of coroutines: fade in, wait until FlippedCard or AutoFlip sets
 * _cardChosen, open a container for the reward card, fill the detail panels, wait for a tap,
 * return the card, reveal the others, fade out, raise OnDrawCompleted and destroy the board. The
 * white flash animation calls OnWhiteFlash partway through to replace the container with the
 * centred card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardBoard : MonoBehaviour
{
	public LootContainerBank _iconBank;
	public ItemIconBank _itemIconBank;
	
	public GameObject cardPrefab;

	public SimpleSprite _backgroundFader;
	public GameObject _inputBlocker;

	public Transform _cardsAnchor;
	public Transform _containerModelAnchor;
	public Transform _containerBackgroundAnchor;
	public Animation _lootContainerScaleAnimation;
	public Animation _whiteFlash;
	
	public Transform _centeredCardAnchor;
	
	public Animation _lootEndMessageAnimation;
	public LootDetailsPanel _lootDetailsPanel;
	public LootRelatedHeroBuildingPanel _lootRelatedHeroBuildingsPanel;
	
	/// <summary>
	/// Always eight cards, and Init reads possibleRewards[0] to [7], so every reward list passed in
	/// needs at least eight entries.
	/// </summary>
	private GameObject[] _cards = new GameObject[8];
	/// <summary>
	/// The card that holds the real reward. Every step after the choice animates this card, not the
	/// card the player tapped.
	/// </summary>
	private GameObject _cardItem;

	/// <summary>
	/// The world position of the reward card before it is hidden, so that ReturnChosenCard can
	/// slide the card back to its grid slot.
	/// </summary>
	private Vector3 _chosenCardInitialPosition;
	private LootContainerModel _modelContainerInstance;
	
	public float offsetX = 2f;
	public float offsetY = 3f;
	
	private bool isFinished = false;
	private bool _cardChosen = false;
	private LootBag _loot;
	private int _lootContainerIndex;

	public event Action OnDrawCompleted;

	/// <summary>
	/// Each of these lists has eight entries, one per card slot, in the order Init reads them.
	/// </summary>
	public static SurpriseItem[] QuestEndLootIcons
	{
		get { return new[] {SurpriseItem.Gold, SurpriseItem.Silver, SurpriseItem.Stone, SurpriseItem.Food, SurpriseItem.Scroll, SurpriseItem.Mercenary, SurpriseItem.Equipment, SurpriseItem.Equipment}; }
	}

	public static SurpriseItem[] QuestEndEventLootIcons
	{
		get { return new[] {SurpriseItem.Gold, SurpriseItem.Silver, SurpriseItem.Stone, SurpriseItem.Food, SurpriseItem.Scroll, SurpriseItem.Mercenary, SurpriseItem.Equipment, SurpriseItem.Pet}; }
	}

	public static SurpriseItem[] TreasureLootIcons
	{
		get { return new[] {SurpriseItem.Silver, SurpriseItem.Stone, SurpriseItem.Scroll, SurpriseItem.Mercenary, SurpriseItem.Equipment, SurpriseItem.Equipment, SurpriseItem.Equipment, SurpriseItem.Equipment}; }
	}

	public GameObject GetEquipmentIcon(Item item, CharType hero)
	{
		return _itemIconBank.GetIconForItem(item, hero, true, true);
	}
	
	/// <summary>
	/// A negative index picks the container model for the current themed event, and zero or more
	/// picks a bank container by index. The icon, which may be null, is passed to the model's
	/// Setup.
	/// </summary>
	public LootContainerModel CreateLootContainerInstance(int index, GameObject icon)
	{
		LootContainerModel instance = null;
		if (index < 0)
		{
			instance = _iconBank.GetEventLootContainerModelInstance(CacheThemedSeason.GetCurrentEventId());
		}
		else
		{
			instance = _iconBank.GetLootContainerModelInstance(index);
		}
		instance.Setup(icon);
		return instance;
	}
	
	/// <summary>
	/// index is used only for Mercenary, and Init passes 0 for every non-equipment card. Types
	/// without a case, such as Equipment or DeadHero, return null.
	/// </summary>
	public GameObject GetSurpriseItemIcon(SurpriseItem item, int index)
	{
		switch (item)
		{
		case SurpriseItem.Gift: return IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Gift, 0);
		case SurpriseItem.Stone: return IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Stone, 0);
		case SurpriseItem.Silver: return IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Silver, 0);
		case SurpriseItem.Honor: return IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Honor, 0);
		case SurpriseItem.Gold: return IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Gold, 0);
		case SurpriseItem.Scroll: return IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Scroll, 0);
		case SurpriseItem.Food: return IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Food, 0);
		case SurpriseItem.Mercenary: return IconBankManager.Instance.GetMercenaryIcon(index, false);
		case SurpriseItem.Pet: return IconBankManager.Instance.GetPetSpriteIcon(CacheThemedSeason.GetCurrentEventPet());
		default: return null;
		}
	}
	
	public void Init(LootBag loot, SurpriseItem[] possibleRewards, bool forceBagContainer = false, bool forceEventChestContainer = false)
	{
		_loot = loot;
		// forceBagContainer gives 0; otherwise the index is the loot type value minus one, so a
		// type of 3 gives container 2. forceEventChestContainer then overrides either result with
		// -1, which CreateLootContainerInstance treats as the event container.
		_lootContainerIndex = forceBagContainer? 0 : (int)loot.type - 1;
		if (forceEventChestContainer)
		{
			_lootContainerIndex = -1;
		}
		ItemRarity[] potentialRarities = loot.GetRarityItems;

		for (int i = 0; i < _cards.Length; i++)
		{
			var card = UnityEngine.Object.Instantiate(cardPrefab) as GameObject;
			Hierarchy.ParentToAndResetLocals(card.transform, _cardsAnchor);

			int charType = 0;
			
			SurpriseItem itemType = possibleRewards[i];
			
			GameObject icon = null;
			string itemName = string.Empty;
			if (itemType == SurpriseItem.Equipment)
			{
				Item item;
				// When the loot is equipment, only the first Equipment card gets the real item.
				// Later Equipment cards become random decoys because _cardItem is already set.
				if (loot.Item == SurpriseItem.Equipment && _cardItem == null)
				{
					item = loot.ItemDescription;
					charType = (int)loot.ItemDescription.charType;
					_cardItem = card;
				}
				else
				{
					// Each decoy uses a random party hero and takes its item tier from that hero's
					// level (level 30 gives tier 4). The slot is 0 to 4 because Random.Range
					// excludes 5, and the rarity is drawn from the bag's rarity list.
					charType = (int)RandomExtended.Choice(CacheTeamInfo.GetCharTypesInParty());
					int level = CacheTeamInfo.GetCharInformationForHero((CharType)charType).level;
					int itemTier = GetItemTierForLevel(level);
					item = new Item(string.Empty, (EquipSlot) UnityEngine.Random.Range(0, 5), itemTier);
					item.rarity = RandomExtended.Choice(potentialRarities);

					if (item.rarity == ItemRarity.SetPart)
					{
						item.setName = loot.lootableItemSetName;
						// A set piece is shown as Mythic instead when the bag carries no set name.
						if(item.setName == 0)
						{
							item.rarity = ItemRarity.Mythic;
						}
					}
				}
				icon = GetEquipmentIcon(item, (CharType)charType);
				itemName = Item.GetEquipCategoryName(item.slot);
			}
			else
			{
				// Non-equipment cards match the loot by type alone. There is no null check here,
				// so if the list repeats that type, the last matching card becomes the reward
				// card.
				if (itemType == loot.Item)
				{
					_cardItem = card;
				}
				icon = GetSurpriseItemIcon(itemType, charType);
				itemName = itemType.ToString();
			}
			
			// The switch below rescales the same icon object passed here. Silver, Stone, Food and
			// other types without a case keep the size the icon bank gives them.
			card.GetComponent<SurpriseCard>().Init(this, CreateLootContainerInstance(_lootContainerIndex, icon), itemName, SurpriseCard.State.Closed);

			// Adjust scales for different icons
			switch (itemType)
			{
			case SurpriseItem.Equipment:
				icon.transform.localScale = Vector3.one * 2;
				break;
				
			case SurpriseItem.DeadHero:
				icon.transform.localScale = Vector3.one * 2;
				icon.transform.localPosition = new Vector3(0, 0, 1f);
				break;
			
			case SurpriseItem.Mercenary:
				icon.transform.localScale = Vector3.one * 0.45f;
				break;
			
			case SurpriseItem.Scroll:
				icon.transform.localScale = Vector3.one * 0.7f;
				break;
			case SurpriseItem.Gold:
				icon.transform.localScale = Vector3.one * 0.7f;
				break;
				
			case SurpriseItem.Pet:
				icon.transform.localScale = Vector3.one * 0.8f;
				break;
			}

			_cards[i] = card;
		}
		// Shuffling after creation randomises the grid slots, so the reward card's place does not
		// depend on its index in possibleRewards.
		_cards = RandomExtended.Shuffle(_cards);
		// The grid is centred on the anchor. With offsetX 2 and offsetY 3, the first row sits at y
		// -1.5 with x values -3, -1, 1 and 3. After the fourth card, x resets to -3 and y becomes
		// 1.5 for the second row.
		float currentX = -1.5f * offsetX;
		float currentY = -0.5f * offsetY;
		
		int placedCount = 0;
		foreach (var eachCard in _cards)
		{
			eachCard.transform.localPosition = new Vector3(currentX, currentY, 0);
			++placedCount;
			if(placedCount == 4)
			{
				currentX = -1.5f * offsetX;
				currentY = 0.5f * offsetY;
			}
			else
			{
				currentX += offsetX;
			}
		}

		// The flash animation's event calls OnWhiteFlash, which is how ChosenCardAnimation hands
		// over from the container model to the revealed card.
		var animationEventListener = _whiteFlash.GetComponent<AnimationEventListener>();
		animationEventListener.EventAnimationTrigger = OnWhiteFlash;

		// The board stays hidden until ShowCards is called, and isFinished is reset so that a
		// fresh Init reports the draw as unfinished.
		gameObject.SetActiveRecursively(false);
		
		isFinished = false;
	}

	private void DisableButtons()
	{
		for (int i = 0; i < _cards.Length; i++)
		{
			_cards[i].GetComponent<UIButton>().controlIsEnabled = false;
		}
	}
	
	/// <summary>
	/// With autoFlip the choice is already made, so the buttons are disabled and WaitForCardChoice
	/// only pauses for one second before the reward card opens.
	/// </summary>
	public void ShowCards(bool autoFlip)
	{
		gameObject.active = true;
		_inputBlocker.SetActiveRecursively(true);
		_cardChosen = autoFlip;
		if(autoFlip)
		{
			DisableButtons();
		}
		StartCoroutine(ShowCardsCoroutine());
	}
	
	public void AutoFlip()
	{
		_cardChosen = true;
		DisableButtons();
	}

	private IEnumerator ShowCardsCoroutine()
	{
		yield return StartCoroutine(EnterCardboard());

		yield return StartCoroutine(WaitForCardChoice());
		yield return StartCoroutine(ChosenCardAnimation());
		
		// Caches are updated after the reveal animation and before the wait for the player's tap.
		_loot.UpdateCaches();
		
		yield return StartCoroutine(BazaarCeremonyWrapper.WaitForTap());

		yield return StartCoroutine(ReturnChosenCard());
		yield return StartCoroutine(OpenNotChosenCards());
		yield return StartCoroutine(ExitCardboard());
		
		if (OnDrawCompleted != null)
		{
			OnDrawCompleted();
		}
		
		isFinished = true;
		
		gameObject.SetActiveRecursively(false);
		Destroy(gameObject);
	}

	private IEnumerator EnterCardboard()
	{
		_backgroundFader.gameObject.SetActiveRecursively(true);
		
		float alpha = 0f;
		// Alpha rises by frame time until it reaches 0.5, which takes about half a second, and
		// then the cards are shown. ExitCardboard runs the same ramp back down to zero.
		while (alpha < .5f)
		{
			_backgroundFader.SetColor(new Color(1f, 1f, 1f, alpha));
			yield return null;
			alpha += Time.deltaTime;
		}
		
		_cardsAnchor.gameObject.SetActiveRecursively(true);
	}

	private IEnumerator WaitForCardChoice()
	{
		if (_cardChosen)
		{
			yield return new WaitForSeconds(1f);
		}

		// Polls once per frame until FlippedCard or AutoFlip sets the flag.
		while (!_cardChosen)
		{
			yield return null;
		}
	}

	private IEnumerator ChosenCardAnimation()
	{
		SoundManager.Instance.PlaySoundEffect(PrefabBank.Instance.prefabBankSound.chestOpenSFX, false);
		
		Transform cardTransform = _cardItem.transform;
		SurpriseCard chosenCard = _cardItem.GetComponent<SurpriseCard>();
		
		_chosenCardInitialPosition = cardTransform.position;

		// put the background behind the chosen loot container
		Hierarchy.LocalPositionZ(_backgroundFader.transform, -4f);
		
		// disable the card and its icon
		chosenCard.gameObject.SetActiveRecursively(false);

		// prepare the card icon
		_lootContainerScaleAnimation.gameObject.SetActiveRecursively(true);
		// A second container instance with no icon is built for the large centre animation, while
		// the card's own container stays hidden along with the card.
		_modelContainerInstance = CreateLootContainerInstance(_lootContainerIndex, null);
		Hierarchy.ParentToAndResetLocals(_modelContainerInstance.transform, _containerModelAnchor);
		
		// Math.Max maps the event index -1 to background 0, because the background array has no
		// negative slot.
		GameObject background = UnityEngine.Object.Instantiate(_iconBank.lootContainerBackgrounds[Math.Max(0,_lootContainerIndex)]) as GameObject;
		Hierarchy.ParentToAndResetLocals(background.transform, _containerBackgroundAnchor);
		
		// play the scale animation
		yield return StartCoroutine(AnimationUtil.PlayAndWait(_lootContainerScaleAnimation));
		
		// play the loot container animation
		_modelContainerInstance.PlayAnimationOpenChosen();
		_modelContainerInstance.ShowChosenEffect();
		yield return StartCoroutine(AnimationUtil.WaitWhileIsplaying(_modelContainerInstance.animation));
		
		// play the white flash
		_whiteFlash.gameObject.SetActiveRecursively(true);
		// While this plays, the animation event calls OnWhiteFlash, which hides the container and
		// its background and puts the reward card at the centre anchor.
		yield return StartCoroutine(AnimationUtil.PlayAndWait(_whiteFlash));

		_lootEndMessageAnimation.gameObject.SetActiveRecursively(true);
		_lootDetailsPanel.Setup(_loot);
		_lootRelatedHeroBuildingsPanel.Setup(_loot);
		yield return StartCoroutine(AnimationUtil.PlayAndWait(_lootEndMessageAnimation));
		
		PrefabBank.Instance.PlayRevealedItemSFX(_loot);
		yield return new WaitForSeconds(0.5f);
	}
	
	private IEnumerator ReturnChosenCard()
	{
		_lootEndMessageAnimation.gameObject.SetActiveRecursively(false);
		
		// setup repositioning accounting for z depth
		Transform cardTransform = _cardItem.transform;
		// The card moves from the centre anchor toward its old slot at the anchor's depth. Only
		// the final snap restores its original z.
		Vector3 finalPosition = _centeredCardAnchor.position;
		Vector3 offsetInitalPosition = _chosenCardInitialPosition;
		offsetInitalPosition.z = finalPosition.z;
		
		Vector3 currentPosition = finalPosition;
		Vector3 currentVelocity = Vector3.zero;
		// The loop stops once the squared distance drops to 0.0001, which is a distance of 0.01
		// units. SmoothDamp with a 0.2 second smoothing time approaches the target without
		// reaching it exactly, so the loop needs this threshold.
		while ((currentPosition - offsetInitalPosition).sqrMagnitude > 0.0001f)
		{
			currentPosition = Vector3.SmoothDamp(currentPosition, offsetInitalPosition, ref currentVelocity, 0.2f);
			cardTransform.position = currentPosition;
			yield return null;
		}
		
		// set the card back to its original position
		cardTransform.position = _chosenCardInitialPosition;
		// The background fader goes back behind the cards after being brought forward to -4 for
		// the reveal.
		Hierarchy.LocalPositionZ(_backgroundFader.transform, 1f);
		
		DarkenNotChosenCards();
		SurpriseCard chosenCard = _cardItem.GetComponent<SurpriseCard>();
		
		chosenCard.SetBackgroundEnable(true);
		chosenCard.ShowLabelAnimation();
		yield return new WaitForSeconds(1f);
	}
	
	private IEnumerator OpenNotChosenCards()
	{
		// The non-reward cards open in random order, 0.2 seconds apart. With seven of them that
		// takes 1.4 seconds, followed by a 4 second hold before the fade-out.
		GameObject[] cardsShowOrder = RandomExtended.Shuffle(_cards);
		
		for (int i = 0; i < cardsShowOrder.Length; ++i)
		{
			if (cardsShowOrder[i] != _cardItem)
			{
				cardsShowOrder[i].GetComponent<SurpriseCard>().OpenNotChosen();
				yield return new WaitForSeconds(0.2f);
			}
		}
		
		yield return new WaitForSeconds(4f);
	}
	
	private IEnumerator ExitCardboard()
	{
		float alpha = .5f;
		while (alpha > 0f)
		{
			_backgroundFader.SetColor(new Color(1f, 1f, 1f, alpha));
			yield return null;
			alpha -= Time.deltaTime;
		}

		_cardsAnchor.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Ignored once a choice has been made. Swapping the local positions of the tapped card and the
	/// reward card puts the reward where the player tapped. Tapping the reward card itself swaps it
	/// with itself and changes nothing.
	/// </summary>
	public void FlippedCard(GameObject card)
	{
		if (_cardChosen)
		{
			return;
		}
		
		int cardIndex  = Array.FindIndex(_cards, candidate => candidate == card);
		int otherIndex = Array.FindIndex(_cards, candidate => candidate == _cardItem);

		Vector3 cardPosition = _cards[cardIndex].transform.localPosition;
		_cards[cardIndex].transform.localPosition  = _cards[otherIndex].transform.localPosition;
		_cards[otherIndex].transform.localPosition = cardPosition;

		DisableButtons();
		
		_cardChosen = true;
	}

	private void DarkenNotChosenCards()
	{
		for (int i = 0; i < _cards.Length; ++i)
		{
			if (_cards[i] != _cardItem)
			{
				_cards[i].GetComponent<SurpriseCard>().SetClosedNotChosen();
			}
		}
	}

	public bool IsActive()
	{
		return gameObject.active;
	}
	
	public bool IsFinished()
	{
		return isFinished;
	}
	
	/// <summary>
	/// The string parameter from the animation event is not used.
	/// </summary>
	private void OnWhiteFlash(string param)
	{
		_modelContainerInstance.gameObject.SetActiveRecursively(false);
		_containerBackgroundAnchor.gameObject.SetActiveRecursively(false);
		StartCoroutine(ShowChosenCard());
	}
	
	private IEnumerator ShowChosenCard()
	{
		// Waits one frame, so the card is re-enabled after the event callback has returned.
		yield return null;
		
		Transform cardTransform = _cardItem.transform;
		SurpriseCard chosenCard = _cardItem.GetComponent<SurpriseCard>();
		
		chosenCard.gameObject.SetActiveRecursively(true);
		chosenCard.SetOpenChosen();
		
		cardTransform.position = _centeredCardAnchor.position;
	}
	
	/// <summary>
	/// Level thresholds 5, 10, 15, 25, 40, 50 and 65 give tiers 1 to 7, and anything below 5 gives
	/// tier 0. For example, level 49 is at least 40 but below 50, so it gets tier 5.
	/// </summary>
	private int GetItemTierForLevel(int level)
	{
		if (level >= 65)
		{
			return 7;
		}
		else if (level >= 50)
		{
			return 6;
		}
		else if (level >= 40)
		{
			return 5;
		}
		else if (level >= 25)
		{
			return 4;
		}
		else if (level >= 15)
		{
			return 3;
		}
		else if (level >= 10)
		{
			return 2;
		}
		else if (level >= 5)
		{
			return 1;
		}
		return 0;
	}
}
