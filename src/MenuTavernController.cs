/*
 * Runs the tavern menu, where mercenaries are hired with gold and equipped into the main or
 * defense team slot. Start waits for the central cache and the mercenary list, loads scenes for
 * hero prefabs not yet loaded, then builds one TavernContent per mercenary and sets up the team
 * display. Hiring runs a buy request and rebuilds the list. Equipping and dismissing change only
 * the local mercenary cache, and changed ids are sent as set-mercenary requests on close. The slot
 * affected always follows the team tab selected in teamDisplay.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class MenuTavernController : MenuBaseController, ContentListListener, DescriptionAreaTarget, TeamDisplayListener {

	public ContentList			contentList;
	public DescriptionArea		descriptionArea;
	public TeamDisplayPlus		teamDisplay;
	public CharControllerMenuContainer charControllerMenuContainer;

	public GameObject			tavernContent;
	public GameObject 			facebookButton;
	public GameObject 			facebookHalfButton;
	
	private TavernContent[] 	contents;
	private SchemaMercenary[]	infos;

	private TavernContent 		contentSelected;
	
	private float				_lastFeedbackTime = 0.0f;
	
    /// <summary>
    /// Ids last sent or read for each slot. Closing the menu sends a request only for a slot whose
    /// cached id differs from these.
    /// </summary>
    private string _mainMercenarySaved = string.Empty;
    private string _defenseMercenarySaved = string.Empty;

	private bool 				_hiring;

	/// <summary>
	/// True until the list is built once. It gates the capture of saved ids and the replay of
	/// one-time animations on rebuilds.
	/// </summary>
	private bool 				_firstTime = true;

	private TutorialDrag		_focusHand;
	/// <summary>
	/// Set when the focus hand is shown, so the next equip sends the team update at once instead of
	/// waiting for close.
	/// </summary>
	private bool				_updateMissionOnEquip;

	public System.Action		EventAddMercenary;

	private Description			tempDescription = GetMenuDescription(BuildingType.Tavern);

	/// <summary>
	/// Hired id of whichever team tab is selected, so equip, dismiss and selection checks all read
	/// the slot being edited.
	/// </summary>
	public string MercenaryId
	{
		get
		{
			if (teamDisplay.IsMainTeamSelected)
			{
				return CacheMercenaries.GetHiredMercenaryId;
			}
			else
			{
				return CacheMercenaries.GetDefenseMercenaryId;
			}
		}
	}
	
	/// <summary>
	/// Gathers scenes for each mercenary type, or the base heroes when the cache has none, plus the
	/// current main and defense heroes. Types whose prefab is already loaded are skipped, and null
	/// scene names are dropped.
	/// </summary>
	public static string[] GetAdditiveScenes()
	{
		CharType[] types = CacheMercenaries.GetMercenaryTypes();
		if (types == null)
		{
			types = CharTypeUtil.baseHeroes;
		}

		List<string> scenesForHeroes = new List<string>(); 
		foreach (var type in types)
		{
			if(!PrefabBankChar.Instance.IsLoaded(type))
				scenesForHeroes.Add(AdditiveSceneLoader.GetAdditiveLevelForPlayerChar(type));
		}

		CharType[] mainHeros = CacheTeamInfo.GetMainAndDefenseHeroes();
		foreach (var hero in mainHeros)
		{
			if(!PrefabBankChar.Instance.IsLoaded(hero))
				scenesForHeroes.Add(AdditiveSceneLoader.GetAdditiveLevelForPlayerChar(hero));
		} 

		return scenesForHeroes.Where(scene => scene != null).ToArray();
	}

	// Use this for initialization
	IEnumerator Start () 
	{
		Init(BuildingTypeUtil.GetName(BuildingType.Tavern));
        descriptionArea.Init(this);
        teamDisplay.SetTitle("Mercenary");

		while (!CentralCache.HasLoaded())
		{
			yield return null;
		}

        yield return StartCoroutine(CacheMercenaries.WaitForMercenariesList(this));

		// While the mercenary cache is dirty nothing is built and _firstTime stays true, but
		// InitFinished is still called.
		if (!CacheMercenaries.IsDirty)
		{
			yield return StartCoroutine(LoadAdditiveScenes(GetAdditiveScenes()));

			CreateMercenariesToHireInterface();
			charControllerMenuContainer.Init(CacheTeamInfo.GetMainAndDefenseHeroes(), false);
			teamDisplay.Init(charControllerMenuContainer, CacheTeamInfo.GetPartyMembers(), CacheTeamInfo.GetDefensePartyMembers(), this);
			teamDisplay.SetButtonSelection(-1);
			teamDisplay.SetCameraSize(3, .13f);
			
			_firstTime = false;
		}

		InitFinished();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		DestroyFocusHand();
	}

	private void DestroyFocusHand()
	{
		if (_focusHand != null)
		{
			Destroy(_focusHand.gameObject);
		}
	}

	public override void OnCloseButton()
	{
		base.OnCloseButton();
		UpdateMainTeamCache();
		UpdateDefenseTeamCache();
	}

    private void UpdateMainTeamCache()
    {
        if (!_mainMercenarySaved.Equals(CacheMercenaries.GetHiredMercenaryId))
        {
            // The main slot sends "0" when no mercenary is hired. For example, saved "a1" with an
            // empty cache sends "0" with useMerc true, then saved becomes empty so a second close
            // sends nothing.
            string request = "0";
            if (!CacheMercenaries.GetHiredMercenaryId.Equals(string.Empty))
            {
                request = CacheMercenaries.GetHiredMercenaryId;
            }
            RequestQueue.Instance.Add(new SetMercenaryRequest(request, /*useMerc*/true));
			_mainMercenarySaved = CacheMercenaries.GetHiredMercenaryId;
        }
    }

    private void UpdateDefenseTeamCache()
    {
        if (!_defenseMercenarySaved.Equals(CacheMercenaries.GetDefenseMercenaryId))
        {
            // Unlike the main slot, an empty defense id is sent as the empty string, with useMerc
            // false.
            string request = string.Empty;
            if (CacheMercenaries.GetDefenseMercenaryId != string.Empty)
            {
                request = CacheMercenaries.GetDefenseMercenaryId;
            }
            RequestQueue.Instance.Add(new SetMercenaryRequest(request, /*useMerc*/false));
            _defenseMercenarySaved = CacheMercenaries.GetDefenseMercenaryId;
        }
    }

	private void CreateMercenariesToHireInterface()
	{
		// The saved ids are taken only on the first build, so team changes made before a rebuild
		// are still sent.
		if (_firstTime)
		{
			_mainMercenarySaved = CacheMercenaries.GetHiredMercenaryId;
			_defenseMercenarySaved = CacheMercenaries.GetDefenseMercenaryId;
		}
		contentList.Clear();
		infos = CacheMercenaries.MercenaryList;
		
		List<TavernContent> newContents = new List<TavernContent>();
		foreach (var info in infos)
		{
			TavernContent content = CreateContent(info);
			newContents.Add(content);
			if (!_firstTime)
			{
				var oneTimeAnimations = content.GetComponentsInChildren<OneTimeAnimation>();
				foreach (var oneTimeAnimation in oneTimeAnimations)
				{
					oneTimeAnimation.SetAnimations();
				}
			}
		}

		contents = newContents.ToArray();
		SortListContent();

		if (MissionPopup.UseScrollFocus && !TutorialTavern.IsActive)
		{
			// Focus and focus hand on the first unequipped mercenary in the list
			int focusContentIndex = -1;
			// Picks the first owned mercenary whose id differs from the main hired id, whatever
			// tab is selected. If none qualifies, no hand is shown.
			for (int i = 0; i < contents.Length; i++)
			{
				if (contents[i].Owned && !contents[i].Info._id.Equals(CacheMercenaries.GetHiredMercenaryId))
				{
					focusContentIndex = i;
					break;
				}
			}
			
			if (focusContentIndex >= 0)
			{
				contentList.FocusContentAtElement(contents[focusContentIndex]);

				_focusHand = PopupUtil.CreateTutorialDrag();
				_focusHand.transform.position = contents[focusContentIndex]._hireButton.transform.position.MoveZ(-8f);
				_focusHand.transform.localScale = Vector3.one;
				_focusHand.SetupAsSinglePosition(contents[focusContentIndex]._hireButton.transform, Vector2.zero, 0, true, false);
				_updateMissionOnEquip = true;
			}
		}
	}

	void SortListContent()
	{		
		contentList.Init(contents);
	}
	
	/// <summary>
	/// Instantiates the tavernContent prefab and binds it to info, with this controller as both
	/// owner and list listener.
	/// </summary>
	private TavernContent CreateContent(SchemaMercenary info)
	{
		GameObject 		contentGO 	= Instantiate(tavernContent) as GameObject;
		TavernContent 	content 	= contentGO.GetComponent<TavernContent>();
		content.SetContent(this, info, this);
		
		return content;
	}

	/// <summary>
	/// Clears the selected tab's slot in the cache and on the team display button. It drops the
	/// selection and restores the default tavern description so GetDescription shows it again.
	/// </summary>
	private void DismissMercenary(TavernContent content)
	{
		if (teamDisplay.IsMainTeamSelected)
		{
			CacheMercenaries.DismissMercenary();
		}
		else
		{
			CacheMercenaries.DismissDefenseMercenary();
		}
		
		teamDisplay.SetObjectAtButton(null, Vector3.zero);
		contentSelected = null;
		tempDescription = GetMenuDescription(BuildingType.Tavern);
		RefreshList();
	}

	/// <summary>
	/// Missing funds open the resource popup with no retry. Otherwise, unless a hire is running, it
	/// disables the hire button and waits on a buy request. On success it marks the mercenary
	/// owned, logs it, caches it and rebuilds the whole list. The flag, button and focus hand reset
	/// either way.
	/// </summary>
	private IEnumerator HireMercenary(TavernContent content) 
	{
		SchemaMercenary info = content.Info;
		Price price = info.GetPrice();
		CurrencyAmount missing = CacheTeamInfo.AmountMissingToPay(price);
		if (missing != null)
		{
			var popup = Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
			popup.Init(missing, null, AnalyticsLogger.GoldSpentEvents.Mercenary);
		}
		else if (!_hiring)
		{
			_hiring = true;
			content._hireButton.controlIsEnabled = false;
			PrefabBank.Instance.ShowPurchaseFeedback(content._hireButton.transform.position);
			BuyMercenaryRequest request = new BuyMercenaryRequest(info);
			RequestQueue.Instance.Add(request);
			yield return RequestQueue.Instance.StartCoroutine(request.WaitForCompletion());
			if (request.WasSuccessful())
			{
				content.Info.owned = true;
				AnalyticsManager.Instance.Logger.LogMercenaryBought(content.Info, price.amount);
				CacheMercenaries.AddMercenary(content.Info);
				CreateMercenariesToHireInterface();
			}

			_hiring = false;
			content._hireButton.controlIsEnabled = true;
			DestroyFocusHand();
		}
	}

	private void RefreshList()
	{
		if (contents != null)
		{
			Array.ForEach(contents, content => content.Refresh(null));
		}
	}

	/// <summary>
	/// Returns the first owned content in list order, or null when there is none or the list is not
	/// built.
	/// </summary>
	public TavernContent GetMercenaryToAdd()
	{
		if (contents != null)
		{
			foreach (var content in contents)
			{
				if (content.Owned)
				{
					return content;
				}
			}
		}
		return null;
	}

	// DescriptionAreaTarget methods =============================================
	//
	public Description GetDescription()
	{
		// The selected content's description wins, and the default is used only until one is first
		// supplied, after which it is nulled. For example, before any selection the default shows;
		// after a choice the content's shows, and a later null gives null.
		Description tempDesc = contentSelected != null ? contentSelected.GetDescription() : null;
		if (tempDesc == null && tempDescription != null)
		{
			tempDesc = tempDescription;
		}
		else
		{
			tempDescription = null;
		}
		return tempDesc;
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
		CharInformation info = null;
		if (contentSelected != null)
		{
			info = contentSelected.CharInfo;
		}

		return info;
	}

	//
	// TeamDisplayListener
	//========================================================================
	//
	public void HeroButtonPressed(int buttonIndex)
	{
		// Index 3 dismisses the selected tab's mercenary, found by id among the contents. Other
		// indices do nothing here.
		if (buttonIndex == 3)
		{
			TavernContent content = Array.Find(contents, candidate => candidate.Info._id.Equals(MercenaryId));
			if (content != null)
			{
				DismissMercenary(content);
			}
		}
	}

	/// <summary>
	/// On a tab switch, refreshes every row. If the new tab has a mercenary and the display shows
	/// none, it selects that content and places its model.
	/// </summary>
	public void ChangeTeam()
	{
		RefreshList();

		if (!string.IsNullOrEmpty(MercenaryId) && !teamDisplay.HasObjectSelected)
		{
			TavernContent content = Array.Find(contents, candidate => candidate.Info._id.Equals(MercenaryId));
			if (content != null)
			{
				contentSelected = content;
				content.Refresh(teamDisplay);
			}
		}
	}

	//
	// ContentListListener methods
	//========================================================================
	//
	public void ContentSelected(BaseContent content)
	{
		if (content == contentSelected)
		{
			return;
		}
		contentSelected = content.GetComponent<TavernContent>();
	}

	/// <summary>
	/// Three outcomes. An unowned row starts a hire. An owned row is equipped when the selected
	/// slot is empty or holds an id the cache lacks. Otherwise the user is told to remove the
	/// current mercenary.
	/// </summary>
	public void ButtonClicked(BaseContent content)
	{
		ContentSelected(content);
		TavernContent tavernContent = content.GetComponent<TavernContent>();

		// If is not owned the button is for hiring
		if (!tavernContent.Owned)
		{
			StartCoroutine(HireMercenary(tavernContent));
		}
		else if (string.IsNullOrEmpty(MercenaryId) || !CacheMercenaries.HasMercenary(MercenaryId))
		{
			if (teamDisplay.IsMainTeamSelected)
			{
				CacheMercenaries.SetMercenaryHired(tavernContent.Info);
			}
			else
			{
				CacheMercenaries.SetDefenseMercenaryHired(tavernContent.Info);
			}
			tavernContent.Refresh(teamDisplay);
			RefreshList();

			if (EventAddMercenary != null)
			{
				EventAddMercenary();
			}

			if (_updateMissionOnEquip)
			{
				_updateMissionOnEquip = false;
				if (teamDisplay.IsMainTeamSelected)
				{
					UpdateMainTeamCache();
				}
				else
				{
					UpdateDefenseTeamCache();
				}
			}
			DestroyFocusHand();
		}
		else if (Time.time > _lastFeedbackTime)
		{
			// Throttled to one per second. For example, clicks at 10.0 and 10.5 show it once, and
			// a click at 11.2 shows it again.
			teamDisplay.AnimateXButton();
			_lastFeedbackTime = Time.time + 1;
			ShowFeedback("Remove Mercenary!", tavernContent._equipButton.transform.position + Vector3.back);
		}
	}
}
