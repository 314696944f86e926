/*
 * Runs the war master menu, with one WarMasterContent per research type. Start waits for the
 * central cache, builds and registers the contents, records whether a research is running and may
 * place a focus hand on a research named by a player mission. ButtonClicked starts the Buy
 * coroutine only when the research is allowed and none is running. Update watches the running
 * research and refreshes every content when it starts or ends.
 */
using UnityEngine;
using System.Collections;
using System;

public class MenuWarMasterController : MenuBaseController, ContentListListener, DescriptionAreaTarget
{
	
	public ContentList			contentList;
	public DescriptionArea		descriptionArea;
	
	public GameObject			warMasterContent;
	
	private WarMasterContent[] 	_contents;
	
	private WarMasterContent	_contentSelected;
	
	/// <summary>
	/// Stays false until Start has built the contents. GetDescription and Update return early
	/// before then.
	/// </summary>
	private bool				_started = false;
	private bool				_buying = false;
	/// <summary>
	/// Last seen running-research state. Update compares against it so contents refresh only on a
	/// change.
	/// </summary>
	private bool				_researchOngoing;
	private Description			tempDescription = GetMenuDescription(BuildingType.Warmaster);
	
	private float				_lastFeedbackTime = 0.0f;
	
	private TutorialDrag		_focusHand;
	
	private WarMasterContent	_contentFocus;

	// Use this for initialization
	IEnumerator Start () 
	{
		Init(BuildingTypeUtil.GetName(BuildingType.Warmaster));
		
		while (!CentralCache.HasLoaded())
		{
			yield return null;
		}
		
		descriptionArea.Init(this);
		
		WarmasterResearch[] researches = WarmasterResearchUtil.researches;
		_contents = new WarMasterContent[researches.Length];
		
		for (int i = 0; i < researches.Length; i++)
		{
			_contents[i] = CreateContent(researches[i]);
		}
		
		contentList.Init(_contents);
		
		descriptionArea.Init(this);

		_researchOngoing = CacheHomeCastle.GetResearchUpgradeOngoing() != null;

		_started = true;

		if (MissionPopup.UseScrollFocus)
		{
			// Focus and focus hand on the first research that can be executed
			Mission researchMission = null;
			// Keeps the last player mission whose objective text contains "Research".
			foreach (Mission mission in CacheMission.GetMissions())
			{
				if (mission.Type == CacheMission.MissionType.Player && mission.Objective.Contains("Research"))
				{
					researchMission = mission;
				}
			}

			for (int i = 0; i < _contents.Length; i++)
			{
				// A content matches when the mission is a balloon research and the content is
				// FastTravel, or when the objective text contains the research type name. Only
				// matches that can research now get focus.
				if (researchMission != null &&
						((((MissionPlayer)researchMission).ObjectiveType == MissionPlayer.Objectives.BalloonResearch && _contents[i].Type == WarmasterResearch.FastTravel)
							|| researchMission.Objective.Contains(_contents[i].Type.ToString())))
				{
					if (_contents[i].CanResearch)
					{
						contentList.FocusContentAtElement(_contents[i]);
						_contentFocus = _contents[i];
						
						_focusHand = PopupUtil.CreateTutorialDrag();
						_focusHand.transform.position = _focusHand.transform.position.MoveZ(-8f);
						_focusHand.transform.localScale = Vector3.one;
						_focusHand.SetupAsSinglePosition(_contentFocus._researchButton.transform, Vector2.zero, 0, true, false);
					}
			    }
			}
		}

		InitFinished();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (_focusHand != null)
		{
			Destroy(_focusHand.gameObject);
		}
	}
	
	private WarMasterContent CreateContent(WarmasterResearch type)
	{
		GameObject 			contentGO 	= Instantiate(warMasterContent) as GameObject;
		WarMasterContent 	content 	= contentGO.GetComponent<WarMasterContent>();
		content.SetContent(this, type);

		return content;
	}
	
	public Description GetDescription()
	{
		if (!_started)
		{
			return null;
		}
		Description tempDesc = _contentSelected != null ? _contentSelected.GetDescription() : null;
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
		return null;
	}
	
	/// <summary>
	/// The _buying flag drops clicks while a purchase runs, and nothing happens if a research is
	/// ongoing. When affordable, it removes the hand if the focused content is selected and
	/// disables the research button for the request. Otherwise it opens the resource popup,
	/// retrying through ResearshSelected, logged as gold or silver by the selected content's
	/// currency.
	/// </summary>
	private IEnumerator Buy(WarmasterResearch type)
	{
		if (_buying)
		{
			yield break;
		}
		
		_buying = true;
		
		if (CacheHomeCastle.GetResearchUpgradeOngoing() == null)
		{
			Price price = GetPrice(type);
			var missing = CacheTeamInfo.AmountMissingToPay(price);
			
			if (missing == null)
			{
				if (_focusHand != null && _contentSelected == _contentFocus)
				{
					Destroy(_focusHand.gameObject);
				}

				if (price.currency == Currency.Gold)
				{
					PrefabBank.Instance.ShowPurchaseFeedback(_contentSelected._researchButton.transform.position);
				}
				
				_contentSelected._researchButton.controlIsEnabled = false;
				UpgradeResearchRequest request = new UpgradeResearchRequest(type);
				RequestQueue.Instance.Add(request);
				yield return StartCoroutine(request.WaitForCompletion());
				_contentSelected._researchButton.controlIsEnabled = true;
			}
			else
			{
				var popup = Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;

			    if (_contentSelected.GetPrice().currency == Currency.Gold)
			    {
			        popup.Init(missing, ResearshSelected, AnalyticsLogger.GoldSpentEvents.Research);
			    }
			    else
			    {
					popup.Init(missing, ResearshSelected, AnalyticsLogger.SilverSpentEvents.Research);
			    }
			}
		}
		_buying = false;
	}

    /// <summary>
    /// Popup retry that re-runs ButtonClicked on whatever content is selected at that moment.
    /// </summary>
    private void ResearshSelected()
    {
        ButtonClicked(_contentSelected);
    }
	
	
	//
	// ContentListListener methods
	//========================================================================
	//
	public void ContentSelected(BaseContent content)
	{
		if (content == _contentSelected)
		{
			return;
		}
		_contentSelected = content as WarMasterContent;
	}
	
	public void ButtonClicked(BaseContent content)
	{
		ContentSelected(content);
		WarMasterContent warMasterContent = content as WarMasterContent;

		ResearchBasicInfo researchBasicInfo = CacheHomeCastle.GetResearchBasicInfo(warMasterContent.Type);
		ResearchUpgradeOngoing researchUpgradeOngoing = CacheHomeCastle.GetResearchUpgradeOngoing();
		// Buy reads _contentSelected, so the ContentSelected call above must come first.
		if (researchBasicInfo.CanResearch(warMasterContent.Type) && researchUpgradeOngoing == null)
		{
			StartCoroutine(Buy(warMasterContent.Type));
		}
		else if (researchUpgradeOngoing != null && researchUpgradeOngoing.research != WarmasterResearch.Invalid && Time.time > _lastFeedbackTime)
		{
			// Reached when a valid research is running, naming it as feedback at most once per
			// second.
			_lastFeedbackTime = Time.time + 1;
			ShowFeedback(researchUpgradeOngoing.research.GetName() + " in progress", warMasterContent._researchButton.transform.position + Vector3.back);
		}
	}
	
	/// <summary>
	/// Returns the price of the first content with this type, or null if none matches.
	/// </summary>
	private Price GetPrice(WarmasterResearch type)
	{
		foreach (var content in _contents)
		{
			if (content.Type == type)
			{
				return content.GetPrice();
			}
		}
		return null;
	}
	
	/// <summary>
	/// Polls each frame. For example, when a research finishes the state flips from true to false
	/// and MenuRefresh refreshes all contents once.
	/// </summary>
	void Update()
	{
		if (!_started)
		{
			return;
		}
		
		bool researchOngoing = CacheHomeCastle.GetResearchUpgradeOngoing() != null;
		if (_researchOngoing != researchOngoing)
		{
			_researchOngoing = researchOngoing;
			MenuRefresh();
		}
	}
	
	public override void MenuRefresh()
	{
		base.MenuRefresh();
		foreach (var content in _contents)
		{
			content.Refresh();
		}
	}
}
