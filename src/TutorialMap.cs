/*
 * Runs the world-map tutorial as a chain of coroutines started from Start. It locks the map
 * controller, teaches group movement, may highlight the castle and group focus buttons, and then
 * points at a suggested quest until one is entered. Init must run before Start, because Start uses
 * the HUD that Init stores. Start creates the arrow and finger helpers once, each step shows and
 * hides them, and Start destroys them at the end. Separately, Update marks the second map tutorial
 * complete the first time a quest is entered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialMap : MonoBehaviour {
	private MapController _mapController;
	private WorldMapHUD _hud;
	private TutorialArrow _arrow;
	private TutorialDrag _finger;

	/// <summary>
	/// Set once Map2 has been marked complete, so Update does not send it again on every later
	/// frame.
	/// </summary>
	private bool _updateTutorialStep = false;

	public void Init (MapController mapController) {
		this._mapController = mapController;
		this._hud = this._mapController._hud;
	}
	
	// Use this for initialization
	private IEnumerator Start () {	
		AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.WorldMap);
		this._hud.EnableHudAnimation( false );

		this._arrow = PopupUtil.CreateTutorialArrowGreen();
		this.HideArrow();
		this._finger = PopupUtil.CreateTutorialDrag();
		this.HideFinger();

		// The movement and focus-button steps run only while Map1 is unfinished; the suggestion
		// step below runs every time.
		if(!CacheTutorial.IsTutorialCompleted(MainTutorialType.Map1)) {
			this._mapController.CanInteractWithUpperLayerObjects = false;
			this._mapController.CanMoveTeam = false;
			yield return StartCoroutine(this.ExplainMovement());
			// Map1 is marked complete before the focus-button step, so leaving during that step
			// does not repeat the movement lesson.
			this.SendCompleteRequest(MainTutorialType.Map1);
			if(CacheTutorial.GetTutorialVersion() == TutorialVersion.tutorialA) {
				yield return StartCoroutine(this.ExplainFocusButtons());
			}
		}
		yield return StartCoroutine(this.ExplainSuggestionButtons());

		Destroy(this._arrow.gameObject);
		Destroy(this._finger.gameObject);
	}

	private IEnumerator ExplainMovement() {
		this._mapController.CanMoveTeam = true;
		string dialogText = "Tap anywhere on the floor to move your heroes. Tap on monsters or castles to attack.";
		string actionText = "Move to the pointed position";
		TutorialDialog dialog = PopupUtil.CreateDialog(dialogText, actionText, TutorialDialog.Side.Left, PortraitFace.GameAssistant);
		// The player's target is a free spot near the group, looked up around an offset of (-3, 3)
		// in map coordinates.
		Vector2 space = this._mapController.QuadrantCache.GetEmptySpaceAround(this._mapController.PlayerGroup.CurrentPosition + new Vector2(-3, 3));
		GameObject targetObjectHolder = new GameObject("TargetHolder");
		targetObjectHolder.transform.position = Vector3.zero;
		// Rotate it so it match the camera rotation
		targetObjectHolder.transform.rotation = Quaternion.Euler(90, 0, 0);
		GameObject targetObject = new GameObject("Target");
		targetObjectHolder.Hang(targetObject);
		// With the holder's 90-degree X rotation, local (x, -y, 0) lands at world (x, 0, -y), the
		// same tile-to-world mapping the camera controller uses.
		targetObject.transform.localPosition = new Vector3(space.x, -space.y, 0);
		this.SetupFinger(targetObject.transform, Vector2.zero, 0, true, true);
		// Checked once per frame with no timeout, until the group moves toward the chosen spot.
		while(!this._mapController.PlayerGroup.IsMovingTowardsAround(space)) {
			yield return null;
		}
		this.HideFinger();
		Object.Destroy(targetObjectHolder);
		this._mapController.CanInteractWithUpperLayerObjects = true;
		yield return StartCoroutine(PopupUtil.HideAndDestroyDialog(this, dialog));
	}

	private IEnumerator ExplainFocusButtons() {
		string dialogText = "Locate your castle by tapping this button.";
		string actionText = "Tap to continue";
		this.DelayedSetupArrow(this._hud._focusCastleButton.transform, new Vector2(-0.08f, 0.08f), 45, 1.7f);
		yield return StartCoroutine(PopupUtil.DisplayDialogAndWaitForHideClickingOnButton(this._hud._focusCastleButton, this, dialogText, actionText, TutorialDialog.Side.Left, PortraitFace.GameAssistant, new Rect(1.21f, -0.36f, 0.25f, 0.25f), 0));
		this.HideArrow();

		dialogText = "Locate your group by tapping this button.";
		actionText = "Tap to continue";
		this.DelayedSetupArrow(this._hud._focusGroupButton.transform, new Vector2(-0.08f, 0.08f), 45, 1.7f);
		yield return StartCoroutine(PopupUtil.DisplayDialogAndWaitForHideClickingOnButton(this._hud._focusGroupButton, this, dialogText, actionText, TutorialDialog.Side.Left, PortraitFace.GameAssistant, new Rect(1.21f, -0.63f, 0.25f, 0.25f), 0));
		this.HideArrow();
	}

	private IEnumerator ExplainSuggestionButtons() {
		WorldMapQuestButton button = null;
		// Tries again each frame until the HUD lists a suggestion whose Quest is set.
		while(button == null) {
			button = GetUsableSuggestion();
			yield return null;
		}
		yield return StartCoroutine(this.ExplainSuggestionButton(button));
	}

	private WorldMapQuestButton GetUsableSuggestion() {
		WorldMapQuestButton[] buttons = this._hud.SuggestedQuests;
		if(buttons != null) {
			foreach(WorldMapQuestButton button in buttons) {
				if(button.Quest != null) {
					return button;
				}
			}
		}
		return null;
	}

	private IEnumerator ExplainSuggestionButton(WorldMapQuestButton button) {
		string dialogText = "Tap this icon for a suggested quest. It will save you time finding a target.";
		string actionText = string.Empty;

		TutorialDialog dialog = PopupUtil.CreateDialog(dialogText, actionText, TutorialDialog.Side.Left, PortraitFace.GameAssistant);
		// Each frame the finger is hidden while the group marches to this quest. Otherwise it
		// points at the enter button when this quest's popup is open, and at the suggestion button
		// when it is not.
		while (!this.EnteredQuest()) {
			if(this.IsHeadingToQuest(button.Quest)) {
				this.HideFinger();
			} else {
				QuestMapPopup popup = RightPopupOpen(button);
				if(popup == null) {
					this.SetupFinger(button.transform, new Vector2(0, 0), -25, true, false);
				} else {
					this.SetupFinger(popup._enterQuestButtonVisual.transform, new Vector2(0, 0), 0, true, false);
				}
			}
			yield return null;
		}
		this.HideFinger();
		// Not yielded, so Start goes on at once and destroys the arrow and finger while the dialog
		// is still hiding.
		StartCoroutine(PopupUtil.HideAndDestroyDialog(this, dialog));
	}

	// Update is called once per frame
	private void Update() {
		if(!this._updateTutorialStep && this.EnteredQuest()) {
			this._updateTutorialStep = true;
			this.SendCompleteRequest(MainTutorialType.Map2);
		}
	}

	private bool EnteredQuest() {
		// Both StartingQuest and Finished count as entered, so a tutorial step is not left waiting
		// once the quest is done.
		return (this._mapController.ControlState == MapController.State.StartingQuest ||
				this._mapController.ControlState == MapController.State.Finished);
	}

	private bool IsHeadingToQuest(UpperTileInfoQuest questInfo) {
		return (this._mapController.ControlState == MapController.State.MarchingToQuest && 
				this._mapController.CurrentQuestTarget != null && 
				this._mapController.CurrentQuestTarget.Id == questInfo.Id);
	}

	private QuestMapPopup RightPopupOpen(WorldMapQuestButton button) {
		if(this._hud.CurrentPopup != null) {
			QuestMapPopup popup = this._hud.CurrentPopup.GetComponent<QuestMapPopup>();
			if(popup != null && popup.Info.Id == button.Quest.Id) {
				return popup;
			}
		}
		return null;
	}

	private void SendCompleteRequest(MainTutorialType type) {
		CacheTutorial.SetTutorialCompleted(type);
	}

	private void SetupArrow(Transform t, Vector2 offset, float angle) {
		this._arrow.Setup(t, offset, angle, true, false);
		// Moves the arrow one unit toward the camera on z so it draws in front of its target.
		float z = t.position.z - 1;
		this._arrow.transform.position = this._arrow.transform.position.MoveZ(z);
	}

	private void DelayedSetupArrow(Transform t, Vector2 offset, float angle, float delay) {
		this.SetupArrow(t, offset, angle);
		this._arrow.ShowAfterTime(delay);
	}

	private void HideArrow() {
		this._arrow.Hide();
	}

	private void SetupFinger(Transform t, Vector2 offset, float angle, bool updatePosition, bool inWorld) {
		this._finger.SetupAsSinglePosition(t, offset, angle, updatePosition, inWorld);
		// World-space targets keep the finger's z as set up; only HUD targets are pulled one unit
		// forward.
		if(!inWorld) {
			float z = t.position.z - 1;
			this._finger.transform.position = this._finger.transform.position.MoveZ(z);
		}
		this._finger.Show();
	}

	private void HideFinger() {
		this._finger.Hide();
	}
}
