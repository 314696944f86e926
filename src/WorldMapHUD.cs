/*
 * Drives the world-map overlay: Awake wires the HUD buttons to handler methods by name and builds
 * one suggestion button per anchor. Init waits for the map quadrants to load, then fetches a quest
 * suggestion and PvP suggestions in parallel coroutines and lays both out on the suggestion
 * buttons. While the player drags the map the HUD plays its out animation, and it plays its in
 * animation again after an idle pause. Focus requests from buttons or the travel panel move the
 * camera and replace any open quest or castle popup, which is tracked in _currentPopup. Tutorial
 * helpers open a popup, poll until it appears and point a gauntlet at one of its buttons, removing
 * it through popup events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldMapHUD : MonoBehaviour
{
	public WorldMapFeedbackController _worldMapFeedbackController;
	public WorldMapQuestButton _questButtonPrefab;
	/// <summary>
	/// One suggestion button is created per anchor in Awake, so this length sets how many quest and
	/// PvP slots ShowBattleSuggestion has to fill.
	/// </summary>
	public Transform[] _suggestionAnchors;
	public WorldMapTravelUI _travelUI;
	public UIButton _focusCastleButton;
	public UIButton _focusGroupButton;
	public UIButton _battleLogButton;
	public UIButton _rankingButton;
	public UIButton _bookmarksButton;
	public UIButton _guildButton;
	public GuildCrest _guildCrest;
	public InOutAnimation _inOutAnimation;
	public Animation _blackFade;
	public Action EventToogleBookmark;
	/// <summary>
	/// Seconds with no drag and no Fire1 hold before the HUD plays its in animation again.
	/// </summary>
	public float _hideHudTime = 5f;
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; the most recently awakened HUD is the one returned.
	/// </summary>
	private static WorldMapHUD _instance = null;
	private const int _suggestionQuestCount = 1;
	private const float SEARCH_POPUP_TIME_OUT = 5f;
	/// <summary>
	/// Delay between popup lookups in the suggestion helpers; each retry also adds it to the
	/// elapsed-time counter.
	/// </summary>
	private const float SEARCH_POPUP_RETRY_TIME = 0.2f;
	/// <summary>
	/// Layer forced onto the gauntlet when CreateGauntlet is told to override the target button's
	/// layer.
	/// </summary>
	private const int GUI2_LAYER = 28;
	
	private WorldMapQuestButton[] _suggestionButtons;
	/// <summary>
	/// Cleared at the start of every PvP fetch and set only when a response carries a suggestion,
	/// so it is null while a request is pending.
	/// </summary>
	private PVPSuggestionRequest.Response _suggestedPVPInfo;
	/// <summary>
	/// Null while GetQuestSugestion runs; once that coroutine finishes it holds at least one quest.
	/// </summary>
	private UpperTileInfoQuest[] _suggestedQuestsInfo;
	private GameObject _currentPopup;
	/// <summary>
	/// Seconds since the last map drag; any drag resets it to zero.
	/// </summary>
	private float _hudVisibilityTimer;
	/// <summary>
	/// Set at the end of WorldMapUIIntro, so Update does nothing until the map data is loaded and
	/// the buttons are active.
	/// </summary>
	private bool _hudInitialized;
	private string _revengeId;
	private RankingPopup _rankingPopup;
	/// <summary>
	/// Pointer shown by the suggestion helpers; DestroyGauntlet destroys it and clears this field.
	/// </summary>
	private TutorialDrag _gauntlet;
	private MapController _mapController;
	private QuadrantManager _quadrantManager;
	/// <summary>
	/// True from the moment a popup starts a march until the next group target change,
	/// HideFeedbacks or HideTravelUI.
	/// </summary>
	private bool _heroesTravelingToObjective;
	private PlayerGroupInMap _group;
	/// <summary>
	/// Index of the first button showing a PvP suggestion: -1 when there is none, 0 when no quest
	/// precedes it, 1 when a quest holds button 0.
	/// </summary>
	private int _pvpButtonsStartIndex = -1;
	/// <summary>
	/// Set by EnableHudAnimation; while false, Update leaves the HUD in whatever state it is in.
	/// </summary>
	private bool _isHudAnimationEnabled = true;
	/// <summary>
	/// Team level passed to the quest search so suggestions match the player's team.
	/// </summary>
	private int _teamLevel = 1;
	
	public string RevengeId
	{
		get
		{
			return _revengeId;
		}
	}
	
	public GameObject CurrentPopup
	{
		get
		{
			return this._currentPopup;
		}
		set
		{
			this._currentPopup = value;
		}
	}
	
	public bool HeroesTravelingToObjective
	{
		get
		{
			return this._heroesTravelingToObjective;
		}
	}
	
	public WorldMapQuestButton[] SuggestedQuests
	{
		get
		{
			return this._suggestionButtons;
		}
	}
	
	public static WorldMapHUD Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public void Awake()
	{
		_instance = this;
		// The buttons call back by method name, so each string here must match a private handler
		// below exactly.
		this._focusCastleButton.scriptWithMethodToInvoke = this;
		this._focusCastleButton.methodToInvoke = "OnFocusCastle";
		this._focusGroupButton.scriptWithMethodToInvoke = this;
		this._focusGroupButton.methodToInvoke = "OnFocusGroup";
		this._battleLogButton.scriptWithMethodToInvoke = this;
		this._battleLogButton.methodToInvoke = "OnOpenBattleLog";
		this._rankingButton.scriptWithMethodToInvoke = this;
		this._rankingButton.methodToInvoke = "OnOpenRanking";
		this._bookmarksButton.scriptWithMethodToInvoke = this;
		this._bookmarksButton.methodToInvoke = "OnOpenBookmarks";
		this._guildButton.scriptWithMethodToInvoke = this;
		this._guildButton.methodToInvoke = "OnOpenGuild";
		// The travel panel routes its focus requests to the same handlers the suggestion buttons
		// use.
		this._travelUI.EventFocusEnemyCastle = new Action<string, IntVector2, string>(this.OnFocusEnemyCastle);
		this._travelUI.EventFocusQuest = new Action<UpperTileInfoQuest>(this.OnFocusQuest);
		this._travelUI.EventFastTravel = new Action(this.OnFastTravel);
		// The buttons are built here, before Init runs, so they exist while the suggestions are
		// still loading.
		this._suggestionButtons = new WorldMapQuestButton[this._suggestionAnchors.Length];
		for (int i = 0; i < this._suggestionAnchors.Length; i++)
		{
			this._suggestionButtons[i] = this.CreateSuggestionButton(this._suggestionAnchors[i]);
			this._suggestionButtons[i].EventFocusEnemyCastle = new Action<string, IntVector2, string>(this.OnFocusEnemyCastle);
			this._suggestionButtons[i].EventFocusQuest = new Action<UpperTileInfoQuest>(this.OnFocusQuest);
		}
	}
	
	/// <summary>
	/// Polls once per frame until the central cache reports it has loaded, then creates the ranking
	/// popup that OnOpenRanking reuses.
	/// </summary>
	public IEnumerator Start()
	{
		while (!CentralCache.HasLoaded())
		{
			yield return null;
		}
		this._rankingPopup = RankingPopup.CreatePopup();
		yield break;
	}
	
	public void OnDestroy()
	{
		_instance = null;
		// The guard covers the guild manager being gone first; unsubscribing stops it calling
		// UpdateGuildCrest on a destroyed HUD.
		if (GuildManager.Instance != null)
		{
			GuildManager.Instance.OnPlayerGuildChanged -= new Action(this.UpdateGuildCrest);
		}
	}
	
	/// <summary>
	/// Must run before the HUD does any work: it stores the map and quadrant sources that Update,
	/// the intro and every focus handler rely on, then starts the intro.
	/// </summary>
	public void Init(MapController mapController, QuadrantManager quadrantManager, int teamLevel)
	{
		this._mapController = mapController;
		this._quadrantManager = quadrantManager;
		this._teamLevel = teamLevel;
		base.StartCoroutine(WorldMapUIIntro());
	}
	
	/// <summary>
	/// Needs Init to have run first, because it reads the castle position from the map controller;
	/// the group's target changes are routed to OnPlayerGroupTargetChanged.
	/// </summary>
	public void SetupGroup(PlayerGroupInMap playerGroup)
	{
		this._group = playerGroup;
		this._group.EventPlayerGroupTargetChanged += new Action<Vector2>(this.OnPlayerGroupTargetChanged);
		this._worldMapFeedbackController.Setup(this._mapController.GetCastleWorldPosition(), this._group);
		this._travelUI.Init(this._group);
	}
	
	public void Update()
	{
		if (this._hudInitialized && this._isHudAnimationEnabled)
		{
			this.UpdateHudVisibility();
		}
	}
	
	/// <summary>
	/// A drag resets the idle timer and plays the out animation at once. Holding Fire1 without
	/// dragging pauses the timer. Otherwise the timer counts up, and once it reaches _hideHudTime
	/// the in animation plays; at 60 fps with the default 5 s that takes about 300 idle frames.
	/// </summary>
	private void UpdateHudVisibility()
	{
		if (this._mapController.IsPlayerDragging())
		{
			this._hudVisibilityTimer = 0f;
			if (this._inOutAnimation.InPlayed)
			{
				this._inOutAnimation.PlayOutAnimation(0f);
			}
		}
		else if (!Input.GetButton("Fire1"))
		{
			this._hudVisibilityTimer += Time.deltaTime;
			if (this._hudVisibilityTimer >= this._hideHudTime && !this._inOutAnimation.InPlayed)
			{
				this._inOutAnimation.PlayInAnimation(0f);
			}
		}
	}
	
	/// <summary>
	/// Waits frame by frame until the quadrant cache is loaded, plus one extra frame, because the
	/// quest search reads that cache. It then starts both suggestion fetches, activates the buttons
	/// and plays the in animation, and only then sets _hudInitialized so Update takes over.
	/// </summary>
	private IEnumerator WorldMapUIIntro()
	{
		while (true)
		{
			if (this._quadrantManager.Cache.IsQuadrantsLoaded())
			{
				break;
			}
			yield return null;
		}
		yield return null;
		base.StartCoroutine(this.GetAndShowQuestSuggestion());
		base.StartCoroutine(this.GetAndShowPVPSuggestions());
		this.UpdateGuildCrest();
		// This subscription is removed again in OnDestroy.
		GuildManager.Instance.OnPlayerGuildChanged += new Action(this.UpdateGuildCrest);
		this._inOutAnimation.SampleInAnimationStart();
		this._focusCastleButton.gameObject.SetActiveRecursively(true);
		this._focusGroupButton.gameObject.SetActiveRecursively(true);
		this._battleLogButton.gameObject.SetActiveRecursively(true);
		this._rankingButton.gameObject.SetActiveRecursively(true);
		this._bookmarksButton.gameObject.SetActiveRecursively(true);
		this._guildButton.gameObject.SetActiveRecursively(true);
		this._inOutAnimation.PlayInAnimation(0f);
		this._hudInitialized = true;
		yield break;
	}
	
	/// <summary>
	/// Both branches keep the crest object active; for a player without a guild the crest is hidden
	/// through Hide instead.
	/// </summary>
	public void UpdateGuildCrest()
	{
		if (CacheGuild.IsInGuild())
		{
			this._guildCrest.gameObject.active = true;
			this._guildCrest.Setup(CacheGuild.PlayerGuild.crest);
		}
		else
		{
			this._guildCrest.gameObject.active = true;
			this._guildCrest.Hide();
		}
	}
	
	public void EnableHudAnimation(bool enable)
	{
		this._isHudAnimationEnabled = enable;
	}
	
	public void QuickFade()
	{
		this._blackFade.Play();
	}
	
	public void HideFeedbacks()
	{
		this._worldMapFeedbackController.Hide();
		this._heroesTravelingToObjective = false;
	}
	
	public void HideTravelUI()
	{
		this._travelUI.Hide();
		this._heroesTravelingToObjective = false;
	}
	
	/// <summary>
	/// Matches by Id only, so a different instance describing the same quest still counts as
	/// suggested.
	/// </summary>
	public bool IsSuggestedQuest(UpperTileInfoQuest quest)
	{
		UpperTileInfoQuest[] suggestedQuestsInfo = this._suggestedQuestsInfo;
		for (int i = 0; i < suggestedQuestsInfo.Length; i++)
		{
			UpperTileInfoQuest currentQuestInfo = suggestedQuestsInfo[i];
			if (currentQuestInfo.Id == quest.Id)
			{
				return true;
			}
		}
		return false;
	}
	
	private WorldMapQuestButton CreateSuggestionButton(Transform parent)
	{
		WorldMapQuestButton worldMapQuestButton = UnityEngine.Object.Instantiate(this._questButtonPrefab) as WorldMapQuestButton;
		Hierarchy.ParentToAndResetLocals(worldMapQuestButton.transform, parent);
		return worldMapQuestButton;
	}
	
	/// <summary>
	/// Asks the server only after the Map2 tutorial is complete. In every other case, including a
	/// response without a suggestion, _suggestedPVPInfo stays null. Callers yield on this coroutine
	/// and then read that field.
	/// </summary>
	private IEnumerator GetPVPSugestions()
	{
		this._suggestedPVPInfo = null;
		if (CacheTutorial.IsTutorialCompleted(MainTutorialType.Map2))
		{
			PVPSuggestionRequest pvpSuggestionRequest = new PVPSuggestionRequest();
			RequestQueue.Instance.Add(pvpSuggestionRequest);
			yield return base.StartCoroutine(pvpSuggestionRequest.WaitForCompletion());
			if (pvpSuggestionRequest.response != null && pvpSuggestionRequest.response.HasSuggestion())
			{
				this._suggestedPVPInfo = pvpSuggestionRequest.response;
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Returns the first non-null entry in the order distance, resource, honor. For example, if
	/// distance is null and both resource and honor are set, resource is returned. A null response,
	/// or one where all three are null, gives null.
	/// </summary>
	private PVPSuggestion GetAnyPVPSuggestion(PVPSuggestionRequest.Response suggestions)
	{
		PVPSuggestion result = null;
		if (suggestions != null)
		{
			List<PVPSuggestion> orderedSuggestions = new List<PVPSuggestion>
			{
				suggestions.distance,
				suggestions.resource,
				suggestions.honor
			};
			foreach (PVPSuggestion suggestion in orderedSuggestions)
			{
				if (suggestion != null)
				{
					result = suggestion;
					break;
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// Searches for one quest near the player's group each second and does not finish until at
	/// least one is found. The one-second wait also runs after a successful search, so the result
	/// is reported a second later.
	/// </summary>
	private IEnumerator GetQuestSugestion()
	{
		this._suggestedQuestsInfo = null;
		while (this._suggestedQuestsInfo == null || this._suggestedQuestsInfo.Length == 0)
		{
			this._suggestedQuestsInfo = this._quadrantManager.Cache.FindSuggestedQuests(this._teamLevel, CacheMap.GetPlayerGroupXY(), 1);
			yield return new WaitForSeconds(1f);
		}
		yield break;
	}
	
	/// <summary>
	/// Refreshes only when the first PvP button shows this same castle and either the invasion
	/// failed or the castle now has a valid peace treaty. The start index must be greater than
	/// zero, which holds only when a quest occupies button 0.
	/// </summary>
	public void TriggerRefreshPVPSuggestion(UpperTileInfoCastle castleInfo, bool invasionFailed = false)
	{
		if (this._suggestionButtons != null && castleInfo != null && this._pvpButtonsStartIndex > 0 && this._suggestionButtons[this._pvpButtonsStartIndex] != null && this._suggestionButtons[this._pvpButtonsStartIndex].Id == castleInfo.Id && (invasionFailed || castleInfo.HasValidPeaceTreaty()))
		{
			Debug.Log("Refreshing pvp suggestion.");
			base.StartCoroutine(this.RefreshPVPSuggestion(castleInfo));
		}
	}
	
	/// <summary>
	/// Fetches the PvP suggestions again and redraws every button with the quest list already held.
	/// </summary>
	private IEnumerator RefreshPVPSuggestion(UpperTileInfoCastle castleInfo)
	{
		yield return base.StartCoroutine(this.GetPVPSugestions());
		this.ShowBattleSuggestion(this._suggestedPVPInfo, this._suggestedQuestsInfo);
		yield break;
	}
	
	public void TriggerRefreshQuestSuggestion()
	{
		Debug.Log("Refreshing quest suggestion.");
		base.StartCoroutine(this.RefreshQuestSuggestion());
	}
	
	private IEnumerator RefreshQuestSuggestion()
	{
		yield return base.StartCoroutine(this.GetQuestSugestion());
		this.ShowBattleSuggestion(this._suggestedPVPInfo, this._suggestedQuestsInfo);
		yield break;
	}
	
	/// <summary>
	/// The intro runs this fetch and the PvP fetch in parallel, and each redraws the buttons when
	/// it ends, so whichever finishes second shows both results.
	/// </summary>
	private IEnumerator GetAndShowQuestSuggestion()
	{
		yield return base.StartCoroutine(this.GetQuestSugestion());
		this.ShowBattleSuggestion(this._suggestedPVPInfo, this._suggestedQuestsInfo);
		yield break;
	}
	
	private IEnumerator GetAndShowPVPSuggestions()
	{
		yield return base.StartCoroutine(this.GetPVPSugestions());
		this.ShowBattleSuggestion(this._suggestedPVPInfo, this._suggestedQuestsInfo);
		yield break;
	}
	
	/// <summary>
	/// Quests fill the buttons from index 0, and PvP entries follow from _pvpButtonsStartIndex in
	/// the order distance, honor, resource, each skipped if its enemy already fills an earlier
	/// slot. For example, one quest, distance enemy A, honor enemy A and resource enemy B place the
	/// quest at 0, A at 1 and B at 2.
	/// </summary>
	private void ShowBattleSuggestion(PVPSuggestionRequest.Response pvpSuggestion, UpperTileInfoQuest[] questSuggestion)
	{
		bool hasQuestSuggestion = false;
		if (questSuggestion != null && questSuggestion.Length > 0)
		{
			hasQuestSuggestion = true;
			for (int i = 0; i < questSuggestion.Length; i++)
			{
				this._suggestionButtons[i].Setup(questSuggestion[i], false);
			}
		}
		this._pvpButtonsStartIndex = -1;
		if (pvpSuggestion != null)
		{
			this._pvpButtonsStartIndex = ((!hasQuestSuggestion) ? 0 : 1);
			int buttonIndex = this._pvpButtonsStartIndex;
			if (pvpSuggestion.distance != null && pvpSuggestion.distance.IsValid())
			{
				this._suggestionButtons[buttonIndex].Setup(pvpSuggestion.distance.enemyId, pvpSuggestion.distance.Position, false);
				buttonIndex++;
			}
			// Honor is placed unless a valid distance suggestion already points at the same enemy.
			if (pvpSuggestion.honor != null && pvpSuggestion.honor.IsValid() && (pvpSuggestion.distance == null || !pvpSuggestion.distance.IsValid() || pvpSuggestion.distance.enemyId != pvpSuggestion.honor.enemyId))
			{
				this._suggestionButtons[buttonIndex].Setup(pvpSuggestion.honor.enemyId, pvpSuggestion.honor.Position, false);
				buttonIndex++;
			}
			// Resource is checked against both a valid honor entry and a valid distance entry, so
			// one enemy never gets two buttons.
			if (pvpSuggestion.resource != null && pvpSuggestion.resource.IsValid() && (pvpSuggestion.honor == null || !pvpSuggestion.honor.IsValid() || pvpSuggestion.honor.enemyId != pvpSuggestion.resource.enemyId) && (pvpSuggestion.distance == null || !pvpSuggestion.distance.IsValid() || pvpSuggestion.distance.enemyId != pvpSuggestion.resource.enemyId))
			{
				this._suggestionButtons[buttonIndex].Setup(pvpSuggestion.resource.enemyId, pvpSuggestion.resource.Position, false);
			}
		}
	}
	
	/// <summary>
	/// Opens the guild popup through OnOpenGuild, which does nothing while another popup is open.
	/// It then looks for the no-guild popup every 0.2 s until its counter reaches 5, adding the
	/// retry delay plus one frame's delta each pass. Once the popup is found, it waits in 5 s steps
	/// until the popup's request ends. It then points the gauntlet at the check button of the first
	/// guild listed, and the popup's out animation removes it.
	/// </summary>
	public IEnumerator ShowJoinGuildSuggestion()
	{
		this.OnOpenGuild();
		float time = 0f;
		NoGuildPopupController popupController = null;
		while (popupController == null && time < 5f)
		{
			popupController = PopupManager.Instance.GetPopupOfType<NoGuildPopupController>();
			yield return new WaitForSeconds(SEARCH_POPUP_RETRY_TIME);
			time += Time.deltaTime + SEARCH_POPUP_RETRY_TIME;
		}
		if (popupController)
		{
			while (popupController.IsProcessingRequest)
			{
				yield return new WaitForSeconds(5f);
			}
			IUIObject guildContentObject = popupController._searchTab._scrollList.GetItem(0);
			if (guildContentObject != null)
			{
				SearchGuildContent guildContent = guildContentObject.gameObject.GetComponent<SearchGuildContent>();
				if (guildContent != null)
				{
					this.CreateGauntlet(guildContent._checkButton.gameObject, true);
					popupController._inOutAnimation.EventOutAnimationFinished += new Action(this.DestroyGauntlet);
				}
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Fetches PvP suggestions, focuses the first available enemy castle and polls the scene for
	/// its castle popup, timing the wait the same way as ShowJoinGuildSuggestion. With bookmark
	/// set, it plays the fly-over menu and points at the bookmark button once the menu's in
	/// animation ends. Otherwise it points at the bombard button, and pressing that button removes
	/// the pointer. When no PvP suggestion exists, nothing is shown.
	/// </summary>
	public IEnumerator ShowCastleSuggestion(bool bookmark)
	{
		yield return base.StartCoroutine(this.GetPVPSugestions());
		PVPSuggestion enemySuggestion = this.GetAnyPVPSuggestion(this._suggestedPVPInfo);
		if (enemySuggestion != null)
		{
			this.OnFocusEnemyCastle(enemySuggestion.enemyId, enemySuggestion.Position, null);
			float time = 0f;
			CastleMapPopup castlePopupController = null;
			while (castlePopupController == null && time < 5f)
			{
				castlePopupController = (UnityEngine.Object.FindObjectOfType(typeof(CastleMapPopup)) as CastleMapPopup);
				yield return new WaitForSeconds(SEARCH_POPUP_RETRY_TIME);
				time += Time.deltaTime + SEARCH_POPUP_RETRY_TIME;
			}
			if (castlePopupController != null)
			{
				if (bookmark)
				{
					castlePopupController._flyOverInOutAnimation.PlayInOutAnimation();
					castlePopupController._flyOverInOutAnimation.EventInAnimationFinished += new Action(this.OnFlyOverMenuFinishedAnimation);
					castlePopupController._flyOverInOutAnimation.EventOutAnimationFinished += new Action(this.DestroyGauntlet);
				}
				else
				{
					this.CreateGauntlet(castlePopupController._bombardButton.gameObject, false);
					castlePopupController.EventBombardButton += new Action(this.DestroyGauntlet);
				}
				// Closing the popup removes the pointer in either case.
				castlePopupController.EventPopupClosed += new Action(this.DestroyGauntlet);
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Opens the battle log and looks for its popup once per frame until 5 s of frame time pass. It
	/// then waits while the popup's activity indicator is on, and points at the revenge button of
	/// the first entry.
	/// </summary>
	public IEnumerator ShowRevengeSuggestion()
	{
		this.OpenBattleLog();
		float time = 0f;
		BattleLogPopup popupController = null;
		while (popupController == null && time < 5f)
		{
			popupController = PopupManager.Instance.GetPopupOfType<BattleLogPopup>();
			yield return null;
			time += Time.deltaTime;
		}
		if (popupController != null)
		{
			while (popupController._activityIndicator.active)
			{
				yield return null;
			}
			IUIObject guildContentObject = popupController._scrollList.GetItem(0);
			if (guildContentObject != null)
			{
				BattleLogCell guildContent = guildContentObject.gameObject.GetComponent<BattleLogCell>();
				this.CreateGauntlet(guildContent._revengeButton.gameObject, true);
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Finds the bookmark button by name in the scene. It unsubscribes itself only after placing
	/// the pointer, so if the button is missing it stays subscribed and tries again on the next in
	/// animation.
	/// </summary>
	private void OnFlyOverMenuFinishedAnimation()
	{
		CastleMapPopup castleMapPopup = UnityEngine.Object.FindObjectOfType(typeof(CastleMapPopup)) as CastleMapPopup;
		if (castleMapPopup != null)
		{
			GameObject bookmarkButton = GameObject.Find("BookmarkButton");
			if (bookmarkButton != null)
			{
				this.CreateGauntlet(bookmarkButton, false);
				castleMapPopup._flyOverInOutAnimation.EventInAnimationFinished -= new Action(this.OnFlyOverMenuFinishedAnimation);
			}
		}
	}
	
	/// <summary>
	/// Places the tutorial pointer on the button, moves it 15 units along negative z and scales it
	/// to 0.375. Its layer is either GUI2_LAYER or the button's own layer, depending on
	/// overrideTargetLayer.
	/// </summary>
	private void CreateGauntlet(GameObject button, bool overrideTargetLayer)
	{
		this._gauntlet = PopupUtil.CreateTutorialDrag();
		this._gauntlet.SetupAsSinglePosition(button.transform, new Vector2(0f, 0f), 0f, true, false);
		Vector3 position = this._gauntlet.transform.position;
		this._gauntlet.transform.position = new Vector3(position.x, position.y, position.z - 15f);
		this._gauntlet.transform.localScale = new Vector3(0.375f, 0.375f, 1f);
		if (overrideTargetLayer)
		{
			UIPanelManager.SetLayerRecursively(this._gauntlet.gameObject, GUI2_LAYER);
		}
		else
		{
			UIPanelManager.SetLayerRecursively(this._gauntlet.gameObject, button.gameObject.layer);
		}
	}
	
	/// <summary>
	/// Several popup events can call this. It destroys the pointer if one exists and removes itself
	/// from every popup event a helper may have hooked, so later closes or animations do not call
	/// it again.
	/// </summary>
	private void DestroyGauntlet()
	{
		if (this._gauntlet != null)
		{
			UnityEngine.Object.Destroy(this._gauntlet.gameObject);
			this._gauntlet = null;
		}
		NoGuildPopupController noGuildPopup = PopupManager.Instance.GetPopupOfType<NoGuildPopupController>();
		if (noGuildPopup)
		{
			noGuildPopup._inOutAnimation.EventOutAnimationFinished -= new Action(this.DestroyGauntlet);
		}
		BattleLogPopup battleLogPopup = PopupManager.Instance.GetPopupOfType<BattleLogPopup>();
		if (battleLogPopup)
		{
			battleLogPopup._inOutAnimation.EventOutAnimationFinished -= new Action(this.DestroyGauntlet);
		}
		CastleMapPopup castleMapPopup = UnityEngine.Object.FindObjectOfType(typeof(CastleMapPopup)) as CastleMapPopup;
		if (castleMapPopup)
		{
			castleMapPopup.EventPopupClosed -= new Action(this.DestroyGauntlet);
			castleMapPopup.EventBombardButton -= new Action(this.DestroyGauntlet);
			castleMapPopup._flyOverInOutAnimation.EventOutAnimationFinished -= new Action(this.DestroyGauntlet);
		}
	}
	
	/// <summary>
	/// Highlights the quest only while the map is idle, then replaces any open popup with a quest
	/// popup anchored at the quest tile's world point.
	/// </summary>
	private void OpenQuestPopup(UpperTileInfoQuest questInfo)
	{
		if (this._mapController.ControlState == MapController.State.Idle)
		{
			this._worldMapFeedbackController.SelectQuest(questInfo);
		}
		UnityEngine.Object.Destroy(this._currentPopup);
		QuestMapPopup questMapPopup = UnityEngine.Object.Instantiate(MapPrefabBank.Instance.questMapPopup) as QuestMapPopup;
		Vector3 hudPosition = WorldMapCameraController.TilePointToWorldPoint(new IntVector2(questInfo.Position.x, questInfo.Position.y));
		questMapPopup.Init(this._mapController, hudPosition, questInfo);
		questMapPopup.EventQuestTravelStarted = new Action<UpperTileInfoQuest>(this.OnQuestTravelStarted);
		questMapPopup.EventPopupClosed = new Action(this.OnCloseQuestPopup);
		this._currentPopup = questMapPopup.gameObject;
	}
	
	private void OpenCastlePopup(UpperTileInfoCastle castleInfo)
	{
		// Bookmark data for this castle is refreshed before the popup opens.
		CacheBookmarks.TryUpdateInfo(castleInfo);
		if (this._mapController.ControlState == MapController.State.Idle)
		{
			this._worldMapFeedbackController.SelectQuest(castleInfo);
		}
		UnityEngine.Object.Destroy(this._currentPopup);
		CastleMapPopup castleMapPopup = UnityEngine.Object.Instantiate(MapPrefabBank.Instance.castleMapPopup) as CastleMapPopup;
		Vector3 hudPosition = WorldMapCameraController.TilePointToWorldPoint(new IntVector2(castleInfo.Position.x, castleInfo.Position.y));
		// Refreshes the PvP suggestions when this castle is the suggested one and now has a peace
		// treaty.
		this.TriggerRefreshPVPSuggestion(castleInfo, false);
		castleMapPopup.Init(this._mapController, hudPosition, castleInfo);
		castleMapPopup.EventCastleTravelStarted = new Action<UpperTileInfoCastle>(this.OnCastleTravelStarted);
		castleMapPopup.EventPopupClosed = new Action(this.OnCloseQuestPopup);
		this._currentPopup = castleMapPopup.gameObject;
	}
	
	/// <summary>
	/// Checks the quadrant cache every second. An empty tile, or a tile that holds no castle, keeps
	/// it polling. A castle with a matching Id opens the popup. A different castle shows a "Player
	/// Moved!" label, deletes any bookmark for that enemy and ends the search.
	/// </summary>
	private IEnumerator TryShowEnemyCastlePopup(string enemyId, IntVector2 enemyPosition)
	{
		bool finished = false;
		while (!finished)
		{
			CompleteTile.Contents tileContents = this._quadrantManager.Cache.GetContentsAtWorldXY(enemyPosition, true);
			if (tileContents != null)
			{
				UpperTileInfoCastle castleInfo = tileContents.info as UpperTileInfoCastle;
				if (castleInfo != null)
				{
					if (castleInfo.Id == enemyId)
					{
						this.OpenCastlePopup(castleInfo);
						finished = true;
						break;
					}
					if (castleInfo.Id != enemyId)
					{
						FeedbackLabel feedbackLabel = FeedbackLabelUtil.CreateNewMapLabel(1f);
						feedbackLabel.gameObject.layer = LayerMask.NameToLayer("GUI");
						feedbackLabel.Setup(Color.red, "Player Moved!", null, new Vector3(GUICamera.Instance.transform.position.x, GUICamera.Instance.transform.position.y, 0f), Vector3.up * 0.3f);
						feedbackLabel.ShowAllText = true;
						if (CacheBookmarks.CheckBookmarkForUser(enemyId))
						{
							List<string> idToRemove = new List<string>
							{
								enemyId
							};
							CacheBookmarks.DeleteBookmarks(idToRemove);
						}
						finished = true;
					}
				}
				else
				{
					FileLogger.ConditionalDebugLog("No castle at " + enemyPosition, "Castle not found!");
				}
			}
			yield return new WaitForSeconds(1f);
		}
		yield return null;
		yield break;
	}
	
	private void OpenBattleLog()
	{
		BattleLogPopup battleLogPopup = BattleLogPopup.Instance;
		battleLogPopup.Init();
	}
	
	/// <summary>
	/// Keeps the selection feedback while the group is marching to the objective, and clears it
	/// otherwise.
	/// </summary>
	private void OnCloseQuestPopup()
	{
		if (this._mapController.ControlState != MapController.State.MarchingToQuest)
		{
			this.HideFeedbacks();
		}
	}
	
	private void OpenGuildPopup()
	{
		// The popup is chosen by whether the player currently has a guild.
		if (CacheGuild.PlayerGuild == null)
		{
			NoGuildPopupController noGuildPopupController = UnityEngine.Object.Instantiate(MapPrefabBank.Instance.noGuildPopupController) as NoGuildPopupController;
			noGuildPopupController.Init();
		}
		else
		{
			GuildPopupController guildPopupController = UnityEngine.Object.Instantiate(MapPrefabBank.Instance.guildPopupController) as GuildPopupController;
			guildPopupController.Init();
		}
	}
	
	private void OnFocusCastle()
	{
		// The open popup is destroyed before the camera moves, so it does not stay anchored to a
		// spot that has scrolled away.
		UnityEngine.Object.Destroy(this._currentPopup);
		this._mapController.FocusCastle();
	}
	
	private void OnFocusGroup()
	{
		UnityEngine.Object.Destroy(this._currentPopup);
		this._mapController.FocusGroup();
		this._group.ShowLifeBars();
	}
	
	public void OnFastTravel()
	{
		this._mapController.FastTravel();
	}
	
	public void OnFocusQuest(UpperTileInfoQuest questInfo)
	{
		// Ghost teams cannot focus on map targets.
		if (CacheTeamInfo.IsGhost())
		{
			return;
		}
		// Quests focus at range 1, while enemy castles use range 2.
		this._mapController.FocusPositionByRange(questInfo.Position, 1);
		this.OpenQuestPopup(questInfo);
	}
	
	public void OnFocusEnemyCastle(string enemyId, IntVector2 enemyPosition, string revengeId = null)
	{
		if (CacheTeamInfo.IsGhost())
		{
			return;
		}
		// Stored even when null, so a plain focus clears any earlier revenge id.
		this._revengeId = revengeId;
		this._mapController.FocusPositionByRange(enemyPosition, 2);
		base.StartCoroutine(this.TryShowEnemyCastlePopup(enemyId, enemyPosition));
	}
	
	private void OnOpenBattleLog()
	{
		// Each HUD menu button is ignored while any popup is open.
		if (PopupManager.Instance.IsAnyPopupOpen())
		{
			return;
		}
		this.OpenBattleLog();
	}
	
	private void OnOpenRanking()
	{
		if (PopupManager.Instance.IsAnyPopupOpen())
		{
			return;
		}
		this._rankingPopup.Init();
	}
	
	private void OnOpenBookmarks()
	{
		if (PopupManager.Instance.IsAnyPopupOpen())
		{
			return;
		}
		BookmarksPopup.Instance.Init(null);
	}
	
	private void OnOpenGuild()
	{
		if (PopupManager.Instance.IsAnyPopupOpen())
		{
			return;
		}
		this.OpenGuildPopup();
	}
	
	private void OnQuestTravelStarted(UpperTileInfoQuest quest)
	{
		// Set when travel starts, so the next group target change keeps the travel panel open
		// instead of hiding it.
		this._heroesTravelingToObjective = true;
		this._travelUI.Setup(quest);
		this._worldMapFeedbackController.SelectQuest(quest);
	}
	
	private void OnCastleTravelStarted(UpperTileInfoCastle castle)
	{
		this._heroesTravelingToObjective = true;
		this._travelUI.Setup(castle.Id, castle.Position);
		this._worldMapFeedbackController.SelectQuest(castle);
	}
	
	/// <summary>
	/// Called when the group's target changes. The flag is cleared after use, so only the first
	/// change after a travel start counts as that travel. Any later change hides the travel panel.
	/// </summary>
	private void OnPlayerGroupTargetChanged(Vector2 position)
	{
		this._worldMapFeedbackController.Tap(position, this._heroesTravelingToObjective);
		if (!this._heroesTravelingToObjective)
		{
			this._travelUI.Hide();
		}
		this._heroesTravelingToObjective = false;
	}
}
