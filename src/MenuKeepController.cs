/*
 * Builds the keep menu with two entries, archers and catapult, and buys the selected one with
 * silver. Start waits for the cache to load, creates both contents, and may point a tutorial hand
 * at the buy button named by a hire-archer or reload-catapult player mission. Clicks arrive
 * through ButtonClicked, which selects the content and starts BuyCoroutine. BuyAnything queues the
 * server request and runs OnBuy and MenuRefresh only on success. _buying blocks repeat purchases
 * while a request is pending, and Update flags the home castle for refresh after a hurry has been
 * sent.
 */
using UnityEngine;

public class MenuKeepController : MenuBaseController, ContentListListener, DescriptionAreaTarget
{
	public ContentList contentList;
	public DescriptionArea descriptionArea;
	
	public GameObject keepContent;
	
	private KeepContent[] _contents;

	/// <summary>
	/// The building's generic description, shown until a selected content supplies its own.
	/// </summary>
	private Description tempDescription = GetMenuDescription(BuildingType.Keep);
	private KeepContent _contentSelected;
	private bool _started;
	private bool _buying;
	private float _lastFeedbackTime;
	private TutorialDrag _focusHand;
	private Mission _reloadMission;

	System.Collections.IEnumerator Start()
	{
		Init(BuildingTypeUtil.GetName(BuildingType.Keep));
		// Waits one frame at a time, since the contents read their prices and times from the
		// cache.
		while(!CentralCache.HasLoaded())
		{
			yield return null;
		}
		
		descriptionArea.Init(this);
		
		_contents = new KeepContent[2];
		_contents[0] = CreateArcherContent();
		_contents[1] = CreateCatapultContent();

		if(MissionPopup.UseScrollFocus)
		{
			// If several missions match, the last one found is kept.
			foreach(Mission mission in CacheMission.GetMissions())
			{
				if(mission.Type == CacheMission.MissionType.Player)
				{
					if((mission as MissionPlayer).ObjectiveType == MissionPlayer.Objectives.HireArcher || (mission as MissionPlayer).ObjectiveType == MissionPlayer.Objectives.ReloadCatapult)
					{
						_reloadMission = mission;
					}
				}
			}
			for(int i=0; i < _contents.Length;i++)
			{
				// Matches by the asset type name appearing in the objective text; only the first
				// matching content gets the hand.
				if(_reloadMission != null && _reloadMission.Objective.Contains(_contents[i].Type.ToString()))
				{
					_focusHand = PopupUtil.CreateTutorialDrag();
					_focusHand.transform.position = _contents[i]._buyButton.transform.position.MoveZ(-8);
					_focusHand.transform.localScale = Vector3.one;
					_focusHand.SetupAsSinglePosition(_contents[i]._buyButton.transform,Vector2.zero);
					break;
				}
			}		
		}


		contentList.Init(_contents);
		descriptionArea.Init(this);
		_started = true;
		InitFinished();
		
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if(_focusHand != null)
		{
			Destroy(_focusHand.gameObject);
		}
	}

	private KeepContent CreateArcherContent()
	{	
		// Price scales with empty slots, e.g. 3 empty slots at 50 silver each cost 150, and the
		// quantity bought is 3.
		int numEnabledArchers = CachePVP.GetNumberOfEmptyArcherSlots();
		return CreateContent(KeepAsset.Archer,numEnabledArchers*CachePVP.GetArcherCost(),CachePVP.GetAddArchersTotalTime(),numEnabledArchers);
	}
	
	private KeepContent CreateCatapultContent()
	{
		// The catapult offers one reload, or none when it is already loaded.
		int numToBuy = CachePVP.GetCatapultReloadState().IsLoaded() ? 0 : 1;
		return CreateContent(KeepAsset.Catapult,CachePVP.GetCatapultCost(),CachePVP.GetReloadCatapultTotalTime(),numToBuy);
	}
	
	private KeepContent CreateContent(KeepAsset type, int priceInSilver, int timeInSeconds, int amountToBuy)
	{	
		GameObject contentObject = Instantiate(keepContent) as GameObject;
		KeepContent view = contentObject.GetComponent<KeepContent>();
		view.Init(this,type,priceInSilver, timeInSeconds, amountToBuy);
		return view;
	}


	void Update()
	{
		if(_contentSelected != null && _contentSelected.ongoingNode.Hurried)
		{
			RefreshHomeCastle = true;
		}
	}


	public Description GetDescription ()
	{
		if(!_started)
		{
			return null;
		}

		Description description = _contentSelected != null ? _contentSelected.GetDescription() : null;
		
		// Once a content returns its own description, or the fallback is already null,
		// tempDescription is cleared for good.
		if(description == null && tempDescription != null)
		{
			description = tempDescription;
		}
		else
		{
			tempDescription = null;
		}
		
		return description;
	}

	public void DescriptionButtonClicked ()
	{
	}
	
	public void Buy()
	{
		StartCoroutine(BuyCoroutine(true));
	}
	
	public Item GetSelectedItem()
	{
		return null;
	}
	
	public CharInformation GetCharInformation()
	{
		return null;
	}

	
	private System.Collections.IEnumerator BuyCoroutine(bool ignoreQueue)
	{
		// If we're currently buying (i.e. user clicks a bunch of times before the
		// coroutine can disable the buy button), bail now.
		if(_buying == true)
		{
			yield break;
		}

		// Buy, the retry from the resources popup, passes true; clicks pass false and do nothing
		// while other requests are queued.
		if(ignoreQueue || RequestQueue.Instance.IsEmpty())
		{
			if(_contentSelected != null)
			{
				Price price = new Price(Currency.Silver,_contentSelected.Cost);
				CurrencyAmount currencyMissing = CacheTeamInfo.AmountMissingToPay(price);

				if(currencyMissing != null)
				{
					NotEnoughResourcesPopup popup = Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
					popup.Init(currencyMissing,Buy, _contentSelected.Type == KeepAsset.Archer ? AnalyticsLogger.SilverSpentEvents.Archers : AnalyticsLogger.SilverSpentEvents.Catapult);
				}
				else
				{
					_buying = true;
					_contentSelected._buyButton.controlIsEnabled = false;
					// The bought content is kept here because _contentSelected can change while
					// the request is awaited.
					KeepContent boughtContent = _contentSelected;

					ServerRequest request = null;
					if(_contentSelected.Type == KeepAsset.Archer)
					{
						request = new BuyArchersKeepRequest(_contentSelected.QuantityToBuy);
					}
					else if(_contentSelected.Type == KeepAsset.Catapult)
					{
						request = new LoadCatapultKeepRequest();
					}

					yield return StartCoroutine(BuyAnything(request));

					// The button and flag are restored whether or not the request succeeded.
					boughtContent._buyButton.controlIsEnabled = true;
					_buying = false;
					this.RefreshHomeCastle = true;

					// _focusHand exists only when _reloadMission was found, so the mission is
					// non-null here.
					if(_focusHand != null && _reloadMission.Objective.Contains(boughtContent.Type.ToString()))
					{
						Destroy(_focusHand.gameObject);
					}
				}
			}
		}
	}

	private System.Collections.IEnumerator BuyAnything(ServerRequest request)
	{
		RequestQueue.Instance.Add(request);
		// Captured before the yield so OnBuy goes to the content that was bought, not to a later
		// selection.
		KeepContent boughtContent = _contentSelected;

		yield return StartCoroutine(request.WaitForCompletion());

		if(request.WasSuccessful())		
		{
			boughtContent.OnBuy();
			MenuRefresh();
		}
	}
	
	public void ContentSelected(BaseContent content)
	{
		if(content==_contentSelected)
		{
			return;
		}
		
		_contentSelected = content as KeepContent;
	}


	public void ButtonClicked(BaseContent content)
	{				
		ContentSelected(content);
		
		// A disabled content is already loaded, so a click shows feedback instead of buying.
		if(_contentSelected.IsEnabled)
		{
			StartCoroutine(BuyCoroutine(false));
		}
		else
		{
			if(Time.time > _lastFeedbackTime)
			{
				// Feedback is throttled to at most once per second.
				_lastFeedbackTime = Time.time + 1.0f;
				string message = (_contentSelected.Type == KeepAsset.Archer) ? "Archers already loaded!" : "Catapult already loaded!";
				ShowFeedback(message,_contentSelected._buyButton.transform.position + Vector3.back);			
			}
		}
	}
}
