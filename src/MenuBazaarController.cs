/*
 * Drives the bazaar menu: at start it waits for the central cache, reloads armory data when gear
 * is marked dirty, loads missing hero scenes and fills a list of chest, guild vault and scroll
 * contents. Selecting a content records it and toggles the inventory-full panel. Clicking a
 * content builds a buy or use strategy. Those strategies are handed this controller, which exposes
 * input blocking and the ceremony methods. A purchase set through the static ScheduleBuy runs once
 * the list exists. The description area reads GetDescription, which falls back to the menu's own
 * description until a content supplies one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Web.Gen3;

public class MenuBazaarController : MenuBaseController, ContentListListener, DescriptionAreaTarget
{
	public	ContentList					_contentList;
	public	DescriptionArea				_descriptionArea;
	public	GameObject					_bazaarContentPrefab;
	public	CardBoard					_lotteryPrefab;
	public	CharControllerMenuContainer	_charControllerMenuContainer;
	public	BazaarCeremony				_bazaarCerimonyController;
	public	BazaarInventoryFullController	_bazaarInventoryFullController;
	public	GameObject					_scrollFeedback;

		public	BazaarContentWrapper[]	Contents			{ get { return _contents; } }

	/// <summary>
	/// Wrappers built by the last fill, in display order; null until the first fill completes.
	/// </summary>
	private	BazaarContentWrapper[]		_contents;
	/// <summary>
	/// Content last picked by the player or by a scheduled buy; it is passed to the acquisition
	/// strategies and used by ShowFeedback and GetDescription.
	/// </summary>
	private	BazaarContentWrapper		_contentSelected;
	private bool						_firstTime = true;	// necessary to differentiate how the prefab animations are initialized

	/// <summary>
	/// Set only after Start has filled the list; until then GetDescription returns null.
	/// </summary>
	private bool						_started;
	/// <summary>
	/// True between BlockInput and UnblockInput; while set, ContentSelected ignores picks.
	/// </summary>
	private bool						_performingBazaarRequests;
	private float						_lastFeedbackTime;
	/// <summary>
	/// Tutorial hand pointing at an inactive scroll; once created, later refills reuse it.
	/// </summary>
	private TutorialDrag				_focusHand;

	/// <summary>
	/// Generic bazaar description shown until a selected content first supplies its own, after
	/// which it is cleared for good.
	/// </summary>
	private Description tempDescription = MenuBaseController.GetMenuDescription(BuildingType.Bazaar);

	// METHODS

	// MonoBehavior
	////////////////////////////////////////////////////////////////////////

	IEnumerator Start()
	{
		Init(BuildingTypeUtil.GetName(BuildingType.Bazaar));
		SetInventoryFull(false);
		_descriptionArea.Init(this);
		_bazaarInventoryFullController.Hide();

		// preload char menu stuff
		while (!CentralCache.HasLoaded())
		{
			yield return null;
		}
		
		// The flag is cleared before the armory request is queued, so the reload is requested only
		// once per dirty mark.
		if (CacheTeamInfo.TeamGearDirty)
		{
			CacheTeamInfo.TeamGearDirty = false;

			LoadArmoryRequest request = new LoadArmoryRequest();
			RequestQueue.Instance.Add(request);
			yield return StartCoroutine(request.WaitForCompletion());
		}

		// Loads scenes only for heroes whose prefabs are not yet in the prefab bank, before the
		// character container is given the sorted base heroes.
		yield return StartCoroutine(LoadAdditiveScenes(GetAdditiveScenes()));

		_charControllerMenuContainer.Init(CharTypeUtil.GetSortedBaseHeroes(), false);
		
		// menu stuff
		yield return StartCoroutine(FillBazaarCoroutine());
		// Marked started only after the list is filled, so GetDescription and the scheduled buy
		// both see populated contents.
		_started = true;

		InitFinished();
		
		PerformScheduledBuy();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		DestroyFocusHand();
	}
	
	/// <summary>
	/// Returns an empty array when every base hero prefab is already loaded.
	/// </summary>
	public static string[] GetAdditiveScenes()
	{
		List<string> scenesList = new List<string>();
		foreach (CharType character in CharTypeUtil.baseHeroes)
		{
			if (!PrefabBankChar.Instance.IsLoaded(character))
			{
				scenesList.Add(AdditiveSceneLoader.GetAdditiveLevelForPlayerChar(character));
			}
		}
		
		return scenesList.ToArray();
	}

	// MenuBaseController
	////////////////////////////////////////////////////////////////////////

	public override void Show()
	{
		// Restores the menu to x 0 and y 0, keeping its depth; Hide parks it 100 units up instead
		// of disabling it.
		transform.position = new Vector3(0f, 0f, transform.position.z);
		foreach (BazaarContentWrapper content in _contents)
		{
			if (content.IsOwned)
			{
				content.SetInventoryFull(false);
			}
		}
	}

	public override void Hide()
	{
		transform.position = new Vector3(0f, 100f, transform.position.z);
	}

	// DescriptionAreaTarget
	////////////////////////////////////////////////////////////////////////

	public Description GetDescription()
	{
		if (!_started)
		{
			return null;
		}

		// Example: before any selection, description is null and tempDescription holds the menu
		// text, so that text is returned. Once a content returns a description, the else branch
		// clears tempDescription and the menu text never shows again.
		Description description = _contentSelected != null ? _contentSelected.GetDescription() : null;

		// if there is some content to show, then show it
		if (description == null && tempDescription != null)
		{
			description = tempDescription;
		}
		else
		{
			tempDescription = null;
		}

		return description;
	}

	public void DescriptionButtonClicked()
	{
	}
	
	public Item GetSelectedItem()
	{
		return null;
	}
	
	public CharInformation GetCharInformation()
	{
		return null;
	}

	// ContentListListener
	////////////////////////////////////////////////////////////////////////

	public void ContentSelected(BaseContent content)
	{
		if (IsInputBlocked())
		{
			return;
		}

		// Picking the already selected content again does nothing, so the inventory-full panel is
		// not shown a second time.
		if (_contentSelected != null && content == _contentSelected.BazaarContent)
		{
			return;
		}

		_contentSelected = ((BazaarContent)content).ContentWrapper;
		SetInventoryFull(_contentSelected.IsInventoryFull);
	}

	public void ButtonClicked(BaseContent content)
	{
		ContentSelected(content);

		BazaarAcquisitionStrategy purchaseMethod = null;

		if (_contentSelected.IsBuyButton())		// It's a buy button
		{
			purchaseMethod = new BazaarBuyStrategy(this, _contentSelected, false);

			// NOTE:
			// The contentSelected has some chests associated but to avoid possible cache conflicts,
			// this goes to the server to retrieve the chest
		}
		else
		{
			// Uses the id of the chest on top of the cached stack; it stays empty when the content
			// has no cached chests.
			string uid = string.Empty;

			Stack<CacheBazaarChest> vaultChests = _contentSelected.CacheChests;
			if (vaultChests != null && vaultChests.Count > 0)
			{
				CacheBazaarChest chest = vaultChests.Peek();
				uid = chest.Id;
			}

			purchaseMethod = new BazaarUseStrategy(this, _contentSelected, false, uid);
		}

		purchaseMethod.Execute();
	}

	/// <summary>
	/// Static, so a purchase scheduled before the menu exists survives until PerformScheduledBuy
	/// consumes it and resets it to Invalid.
	/// </summary>
	private static BazaarAsset _scheduledBuy = BazaarAsset.Invalid;

		// Should be called before entering the menu, sets a bazaar purchase to be done when the menu loads
	public static void ScheduleBuy(BazaarAsset type)
	{
		_scheduledBuy = type;
	}

	public void BlockInput()
	{
		// Besides blocking close, the flag makes ContentSelected, and so the selection step of
		// ButtonClicked, ignore input until UnblockInput.
		topBar.SetCloseBlocked(true);
		_performingBazaarRequests = true;
	}

	public void UnblockInput()
	{
		topBar.SetCloseBlocked(false);
		_performingBazaarRequests = false;
	}

	public bool IsInputBlocked()
	{
		return _performingBazaarRequests;
	}

	public void SetInventoryFull(bool inventoryFull)
	{
		// Passing false only hides the panel; it does not clear the flag already set on the
		// selected content.
		if (inventoryFull)
		{
			if (_contentSelected != null)
			{
				_contentSelected.SetInventoryFull(true);
			}

			// The panel is shown only when the cache lists at least one character whose inventory
			// is full.
			if (CentralCache.info.inventoryFullCharacters != null && CentralCache.info.inventoryFullCharacters.Length > 0)
			{ 
				_bazaarInventoryFullController.Show(CentralCache.info.inventoryFullCharacters);
			}

		}
		else
		{
			_bazaarInventoryFullController.Hide();
		}
	}

	// Migrating methods from BazaarContent / ScrollBazaarButon

	public void FillBazaarContentList()
	{
		StartCoroutine(FillBazaarCoroutine());
	}

	public IEnumerator FillBazaarCoroutine()
	{
		if (CacheBazaar.IsDirty)
		{
			yield return StartCoroutine(CacheBazaar.ForceInitialLoad(this));
		}

		List<BazaarContentWrapper> contentList = new List<BazaarContentWrapper>();

		// Starter calculations
		int starterPackExpiration = TBTable.Info.Constants.expirationStarterChestInHours * 3600;
		bool starterPackAvailable = CentralCache.info.SecondsSinceAccountCreation < starterPackExpiration;
		starterPackAvailable &= !CentralCache.info.starterPackAlreadyUsed;

		// Add Treasure
		contentList.Add(CreateChestContent(BazaarAsset.Treasure));

		// Add Starter Chest
		if (starterPackAvailable || CacheBazaar.GetChestsFromType(BazaarAsset.StarterChest) != null)
		{
			// Also listed when the cache still holds starter chests, even after the offer window
			// has closed.
			contentList.Add(CreateChestContent(BazaarAsset.StarterChest, starterPackExpiration));
		}

		// Add Gear Chest
		contentList.Add(CreateChestContent(BazaarAsset.GearChest));
		// Add Scroll Chest
		contentList.Add(CreateChestContent(BazaarAsset.BigScrollChest));

		// Guild vault reward chests follow the fixed chests and come before the owned scrolls.
		AddRewardChests(ref contentList);

		// Scroll Content
		foreach (SchemaScroll scroll in CacheScrolls.OwnedScrolls)
		{
			// A scroll is skipped only when its count and its TimePassed seconds are both zero or
			// less.
			if (scroll.count <= 0 &&
				scroll.TimePassed.Seconds <= 0)
			{
				continue;
			}

			BazaarContentWrapper scrollContent = BazaarContentFactory.Create(this, _bazaarContentPrefab, BazaarAsset.Scroll, 0, scroll);
			contentList.Add(scrollContent);
		}

		_contents = contentList.ToArray();

		// create content list
		BazaarContent[] bazaarContents = new BazaarContent[_contents.Length];
		for (int i = 0; i < _contents.Length; i++)
		{
			bazaarContents[i] = _contents[i].BazaarContent;
			
			// if first time, then don't do anything. prefab has already set its animations.
			// if not first time, then set animations for the descriptions
			if (!_firstTime)
			{
				OneTimeAnimation[] otas = _contents[i].BazaarContent.GetComponentsInChildren<OneTimeAnimation>();
				foreach (OneTimeAnimation ota in otas)
				{
					ota.SetAnimations();
				}
			}
		}
		// Cleared after the loop, so only the fill run from Start skips the animation reset.
		_firstTime = false;

		_contentList.Clear();
		_contentList.Init(bazaarContents);

		// An existing hand keeps this focus running on refills even when the mission flag is off;
		// only the first inactive scroll is focused.
		if (MissionPopup.UseScrollFocus || _focusHand != null)
		{
			for (int i = 0; i < _contents.Length; i++)
			{
				if (_contents[i] is BazaarScrollContent &&
					!(_contents[i] as BazaarScrollContent).IsScrollActive)
				{
					_contentList.FocusContentAtElement(_contents[i].BazaarContent);
					
					if (_focusHand == null)
					{
						_focusHand = PopupUtil.CreateTutorialDrag();
						// The hand is pulled to z -8 and given unit scale before being anchored on
						// the scroll's use button.
						_focusHand.transform.position = Vector3Util.MoveZ(_focusHand.transform.position, -8);
						_focusHand.transform.localScale = Vector3.one;
					}
					_focusHand.SetupAsSinglePosition(_contents[i].BazaarContent._useButton.transform, Vector2.zero, 0f, true, false);
					break;
				}
			}
		}
	}
	
	public void DestroyFocusHand()
	{
		if (_focusHand != null)
		{
			Destroy(_focusHand.gameObject);
		}
	}

	public IEnumerator ShowFeedback()
	{
		if (_scrollFeedback == null)
		{
			yield break;
		}
		GameObject scrollFeedback = Instantiate(_scrollFeedback) as GameObject;
		// The effect is attached to the selected content, so ShowFeedback expects a selection to
		// exist.
		Hierarchy.ParentToAndResetLocals(scrollFeedback.transform, _contentSelected.BazaarContent.transform);

		// With no animation states the wait is zero; after it the effect stops emitting and gets 3
		// more seconds before being destroyed.
		float length = 0f;
		foreach (AnimationState state in scrollFeedback.animation)
		{
			length = state.length;
			break;
		}

		yield return new WaitForSeconds(length);
		scrollFeedback.GetComponent<VisualEffect>().StopEmitting();
		yield return new WaitForSeconds(3f);
		Destroy(scrollFeedback);
	}

	// used in AcquisitionResults
	public BazaarCeremonyWrapper PlayItemsCeremony(BazaarAsset chestType, Dictionary<CharType, Item[]> contentItems)
	{
		// Each ceremony wrapper drives the shared ceremony controller, is played at once and is
		// returned to the caller.
		BazaarCeremonyWrapper bazaarCeremony = new BazaarItemsCeremony(_bazaarCerimonyController, chestType, contentItems);
		bazaarCeremony.Play();

		return bazaarCeremony;
	}

	public BazaarCeremonyWrapper PlayGiftsCeremony(LootBag lootBag, GuildVaultGiftReason inAppType)
	{
		BazaarCeremonyWrapper bazaarCeremony = new BazaarGiftsCeremony(_bazaarCerimonyController, lootBag, inAppType);
		bazaarCeremony.Play();
		return bazaarCeremony;
	}

	public BazaarCeremonyWrapper PlayScrollsCeremony(BazaarAsset chestType, SchemaTBTableBazaar.SchemaBazaarChests scrollChest)
	{
		BazaarCeremonyWrapper bazaarCeremony = new BazaarScrollsCeremony(_bazaarCerimonyController, chestType, scrollChest);
		bazaarCeremony.Play();
		return bazaarCeremony;
	}

	// new content system creation methods

	private BazaarContentWrapper CreateChestContent(BazaarAsset bazaarAsset, int expirationInSeconds = 0)
	{
		// Carries the inventory-full state over from the previous fill's wrapper of the same type;
		// on the first fill _contents is null, so nothing is carried.
		BazaarContentWrapper bazaarContent = BazaarContentFactory.Create(this, _bazaarContentPrefab, bazaarAsset, expirationInSeconds, null);

		if (_contents != null && _contents.Length > 0)
		{
			foreach (BazaarContentWrapper content in _contents)
			{
				if (content.Type == bazaarAsset && content.IsInventoryFull)
				{
					bazaarContent.SetInventoryFull(true);
				}
			}
		}

		return bazaarContent;
	}

	private void PerformScheduledBuy()
	{
		if (_scheduledBuy != BazaarAsset.Invalid)
		{
			foreach (BazaarContentWrapper content in _contents)
			{
				// If no content matches the scheduled type, _contentSelected keeps whatever value
				// it already had.
				if (content.Type == _scheduledBuy)
				{
					_contentSelected = content;
					break;
				}
			}
			_scheduledBuy = BazaarAsset.Invalid;

			BazaarAcquisitionStrategy purchaseMethod = new BazaarBuyStrategy(this, _contentSelected, true);
			purchaseMethod.Execute();
		}
	}

	private void AddRewardChests(ref List<BazaarContentWrapper> list)
	{
		// Guild vault contents are added only when the bazaar cache has info.
		if (CacheBazaar.Info != null)
		{
			BazaarContentFactory.CreateGuildVaultContents(this, _bazaarContentPrefab, ref list);
		}
	}
}
