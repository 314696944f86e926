/*
 * Init picks one mission, fills the labels and wires the button to OnAdvance. OnAdvance branches
 * on the mission's state at click time: it sends an accept or complete request through
 * RequestQueue and waits for it, or navigates straight away. A successful request or a navigation
 * destroys the popup, while a failed request shows an error and allows another click. _busy links
 * the click to the running coroutine, and UseScrollFocus is static so it outlives the popup.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The herald's mission popup. It shows the mission to act on first (completed, then ready to
/// accept, then running) and its button finishes, accepts or goes to it. UseScrollFocus tells the
/// building menus opened from here to point at what the mission asks for.
/// </summary>
public class MissionPopup : MissionHomeCastlePopup
{
	/// <summary>
	/// Reset to false on every Init and set to true only in OpenMenu, so it stays true after the
	/// popup is gone until the next Init.
	/// </summary>
	public static bool UseScrollFocus { get; private set; }

	private Mission _mission;
	/// <summary>
	/// Cleared only when a request fails, because on success the popup is destroyed.
	/// </summary>
	private bool _busy;

	private void Awake()
	{
		PopupManager.Instance.RegisterPopup(this, false, true);
	}

	private void OnDestroy()
	{
		PopupManager.UnregisterPopup(this);
	}

	public void Init()
	{
		UseScrollFocus = false;
		// Each lookup returns the first match in the cache's list order, so a completed mission
		// wins even when others are waiting to be accepted.
		_mission = FindMission(CacheMission.MissionState.Completed) ?? FindMission(CacheMission.MissionState.MissionReadyToAccept) ?? FindMission(CacheMission.MissionState.MissionRunning);
		if (_mission == null)
		{
			// With no mission in any of the three states the popup removes itself before its
			// in-animation plays.
			Destroy(gameObject);
			return;
		}

		CacheMission.MissionState state = _mission.State;
		_missionLabel.Text = _mission.Title;
		_text.Text = _mission.Description;
		_currentProgress.Text = _mission.CurrentAmount + "/" + _mission.TotalRequired;
		_dificultyLevel.Text = _mission.QuestMinLvl.ToString();
		_timeLabel.Text = TimeUtil.SecondsToString(_mission.SecondsLeft());
		_rewardLabel.Text = _mission.Reward.amount + " " + _mission.Reward.rewardTypeEnum;
		_errorFeedBack.Text = string.Empty;
		_completeObject.SetActiveRecursively(state == CacheMission.MissionState.Completed);
		_action.Text = state == CacheMission.MissionState.Completed ? "Complete" : (state == CacheMission.MissionState.MissionReadyToAccept ? "Accept" : "Go");

		GameObject icon = _mission.GetIcon(_missionIconBank);
		if (icon != null)
		{
			Hierarchy.ParentToAndResetLocals(icon.transform, _mobAnchor.transform);
		}

		// The button calls the method by name, so OnAdvance must keep its name.
		_advanceButton.scriptWithMethodToInvoke = this;
		_advanceButton.methodToInvoke = "OnAdvance";
		_inOutAnimation.PlayInAnimation();
	}

	private static Mission FindMission(CacheMission.MissionState state)
	{
		return CacheMission.GetMissions().Find(m => m.State == state);
	}

	/// <summary>
	/// Ignored while a request of this popup is running.
	/// </summary>
	private void OnAdvance()
	{
		if (_busy)
			return;

		_busy = true;
		// The state is read again here, so a mission that finished while the popup was open goes
		// down the complete path.
		switch (_mission.State)
		{
		case CacheMission.MissionState.Completed:
			StartCoroutine(CompleteMission());
			break;
		case CacheMission.MissionState.MissionReadyToAccept:
			StartCoroutine(AcceptMission());
			break;
		default:
			GoToMission();
			Destroy(gameObject);
			break;
		}
	}

	private IEnumerator AcceptMission()
	{
		AcceptNewMissionRequest request = new AcceptNewMissionRequest(_mission.Id);
		RequestQueue.Instance.Add(request);
		yield return StartCoroutine(request.WaitForCompletion());

		if (request.WasSuccessful())
		{
			_mission.Accept();
			Destroy(gameObject);
		}
		else
		{
			_errorFeedBack.Text = "The mission could not be accepted";
			_busy = false;
		}
	}

	private IEnumerator CompleteMission()
	{
		CompleteMissionRequest request = new CompleteMissionRequest(_mission.Id);
		RequestQueue.Instance.Add(request);
		yield return StartCoroutine(request.WaitForCompletion());

		if (request.WasSuccessful())
		{
			// The completed mission is swapped in the cache for the one the server sends next.
			CacheMission.ReplaceMission(_mission.Id, request.NextMission);
			Destroy(gameObject);
		}
		else
		{
			_errorFeedBack.Text = "The mission could not be completed";
			_busy = false;
		}
	}

	/// <summary>
	/// The category says where the mission is played: Building, Research, Player or, for any other,
	/// the world map.
	/// </summary>
	private void GoToMission()
	{
		IngameModeHomeCastle homeCastle = LevelManager.GetInstance().modeController as IngameModeHomeCastle;
		switch (_mission.Category)
		{
		case "Building":
			// Enum.Parse throws if the objective names no BuildingType. With a required amount of
			// 201, 201 % 100 is 1, so the building is focused as one still to build.
			BuildingType building = (BuildingType)Enum.Parse(typeof(BuildingType), _mission.Objective);
			// The amount required is floor * 100 + level, so level 1 means a building still to build.
			homeCastle.StartCoroutine(homeCastle.FocusBuilding(building, _mission.TotalRequired % 100 == 1));
			break;
		case "Research":
			OpenMenu(homeCastle, BuildingType.Warmaster);
			break;
		case "Player":
			// In the Player category the objective is read as MissionPlayer's parsed Objectives
			// value.
			switch ((_mission as MissionPlayer).ObjectiveType)
			{
			case MissionPlayer.Objectives.HireArcher:
			case MissionPlayer.Objectives.ReloadCatapult:
				OpenMenu(homeCastle, BuildingType.Keep);
				break;
			case MissionPlayer.Objectives.Scroll:
				OpenMenu(homeCastle, BuildingType.Bazaar);
				break;
			case MissionPlayer.Objectives.Pet:
				OpenMenu(homeCastle, BuildingType.Petshop);
				break;
			case MissionPlayer.Objectives.Mercenary:
				OpenMenu(homeCastle, BuildingType.Tavern);
				break;
			case MissionPlayer.Objectives.TrainHero:
				OpenMenu(homeCastle, BuildingType.Armory);
				break;
			default:
				homeCastle.OnGotoWorldMapWithFocusOn(_mission);
				break;
			}
			break;
		default:
			homeCastle.OnGotoWorldMapWithFocusOn(_mission);
			break;
		}
	}

	private static void OpenMenu(IngameModeHomeCastle homeCastle, BuildingType building)
	{
		// Set before the menu opens so that the building menu can read it while it sets up.
		UseScrollFocus = true;
		homeCastle.StartCoroutine(homeCastle.FocusBuildingAndOpenMenu(building));
	}
}
