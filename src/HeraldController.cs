/*
 * Stands a herald model beside an anchor building and reacts to mission state. While a mission is
 * ready to accept or completed, it shows the bubble, rings the bell and plays its sound, and a tap
 * on it opens the mission popup. Setup places it from the buildings dictionary. Start builds the
 * model and caches its Animation components. Each Update then runs input, then animations, then
 * the off-screen check. _userTouched is shared by the tap handler, the popup coroutine and
 * UpdateAnimations, which stops changing animations while the popup sequence runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeraldController : MonoBehaviour {
	private const float _interval = 10f;

	public GameObject modelPrefab;
	public HeraldAnimationController animationController;
	
	public float _anchorOffsetX = 0f;
	public float _anchorOffsetY = 0f;

	public float virtualZ = 0f;	// modifies the perceived Z position of the model (to make it behind ground, for instance.
	public float modelZ = 0f;	// actual Z position of the model and the controller

	public GameObject missionBubble;
	public BuildingType _anchorBuildingType;
	public bool _debugInputArea = false;

	public MissionPopup _missionPopup;

	private TeamController team;
	private ModelContainer modelContainer;

	/// <summary>
	/// True from a tap that opens the popup until that popup is gone, which blocks further taps and
	/// freezes UpdateAnimations.
	/// </summary>
	private bool _userTouched = false;
	/// <summary>
	/// Whether the cached Animation components are currently off because the herald is out of view.
	/// </summary>
	private bool _disabled = false;

	private bool _animate = true;
	private bool _processInput = true;

	private Animation[] _animations;

	private CharShadow shadowObject;

	public AudioClip _sfx = null;
	public AudioSource bellSoundEmitter = null;

	public float shadowScale = 1f;
	/// <summary>
	/// Side length of the square tap area, which the debug gizmo also draws.
	/// </summary>
	public float height = 0.5f;
	public float slowBellDistance = 1f;


	private void Awake() {

	}

	/// <summary>
	/// The shadow is taken from the pool only when shadowScale is above zero, and the controller's
	/// z is moved to modelZ only after the model exists.
	/// </summary>
	private void CreateModel() {
		modelContainer = new GameObject("ModelContainer").AddComponent<ModelContainer>();
		modelContainer.Setup(gameObject, modelPrefab, 0f, true, 0f);
		
		if (shadowScale > 0f) {
			shadowObject = ObjectPool.instance.Create("CharShadow", Vector3.zero).GetComponent<CharShadow>();
			shadowObject.Init(modelContainer);
		}

		modelContainer.SetVirtualZ(virtualZ);

		animationController.Setup(modelContainer.gameObject);

		if (_animate == false) {
			Animate(_animate);
		}

		Vector3 controllerPosition = gameObject.transform.position;
		controllerPosition.z = modelZ;
		gameObject.transform.position = controllerPosition;
	}

	// Don't create a controller; we don't need any triggers, colliders, mind or anything
	private void CreateController() {
	}

	/// <summary>
	/// Uses the dictionary indexer, so a missing _anchorBuildingType throws; the building's z is
	/// kept here.
	/// </summary>
	public void Setup(Dictionary<BuildingType, Building> buildings) {
		_animate = true;

		Hierarchy.SetLayerRecursively(gameObject, CollisionLayers.Pet);
		Vector3 position = buildings[_anchorBuildingType].gameObject.transform.position;
		position.x += _anchorOffsetX;
		position.y += _anchorOffsetY;
		gameObject.transform.position = position;
		team = LevelManager.GetInstance().team;
	}

	private void Start() {
		CreateModel();
		CreateController();
		_animations = gameObject.GetComponentsInChildren<Animation>();
	}

		

	private BuildingType GetAnchorBuildingType() {
		return _anchorBuildingType;
	}

	private void Update() {
		// Retried every frame while null because UpdateAnimations reads the team's position.
		if (team == null) {
			team = LevelManager.GetInstance().team;
		}

		UpdateInput();
		UpdateAnimations();
		DisableAnimationsWhenOffScreen();
	}

	private void DisableAnimationsWhenOffScreen() {
		float controllerWidth = 1f;
		// Half the view width of an orthographic camera is orthographicSize × aspect. With camera
		// x 0, size 5 and aspect 1.6, the edges are -8 and 8, so a herald at 9.5 (spanning 8.5 to
		// 10.5) is off screen.
		float cameraLeft = Camera.main.transform.position.x - Camera.main.orthographicSize * Camera.main.aspect;
		float cameraRight = Camera.main.transform.position.x + Camera.main.orthographicSize * Camera.main.aspect;
		float bubbleLeft = transform.position.x - controllerWidth;
		float bubbleRight = transform.position.x + controllerWidth;

		if (!_disabled) {
			if (cameraLeft > bubbleRight || cameraRight < bubbleLeft) {
				_disabled = true;

				foreach (Animation anim in _animations) {
					anim.enabled = false;
				}
			}
		}

		// Both tests are strict, so an edge exactly touching the view changes neither state.
		if (_disabled) {
			if (cameraLeft < bubbleRight && cameraRight > bubbleLeft){
				_disabled = false;

				foreach (Animation anim in _animations) {
					anim.enabled = true;
				}
			}
		}
	}



	private void UpdateInput() {
		if (_processInput == false || PopupManager.Instance.IsAnyPopupOpen()) {
			return;
		}

		Vector3 modelPos = modelContainer.transform.position;
		// A square centred on the model in x but rising from the model's y. With height 0.5 at (2,
		// 1), it covers x 1.75 to 2.25 and y 1 to 1.5.
		Rect inputArea = new Rect(modelPos.x - height / 2f, modelPos.y, height, height);
		TouchInfo touch = InputInfo.Instance.GetLastNonActingTouch;

		if (touch != null && touch.IsTapEvent == true && ValidTouchLocation(touch) == true && inputArea.Contains(touch.TouchToWorldPosition) == true) {
			OnTap();
		}
	}

	public void ProcessInput(bool input) {
		_processInput = input;
	}

	private bool ValidTouchLocation(TouchInfo touch) {
		Vector2 limits = LevelManager.GetInstance().team._homeCastleInputLimits;

		// Limits are fractions of screen width; (0.1, 0.9) on a 1000-pixel screen accepts x
		// strictly between 100 and 900.
		return (touch.touchPosition.x > Screen.width * limits.x) && (touch.touchPosition.x < Screen.width * limits.y);
	}

	private void OnTap() {
		if (_userTouched == false) {
			// A running mission also opens the popup, though UpdateAnimations rings only for ready
			// or completed missions.
			if (CacheMission.HasMissionWithState(CacheMission.MissionState.MissionReadyToAccept) || CacheMission.HasMissionWithState(CacheMission.MissionState.MissionRunning) || CacheMission.HasMissionWithState(CacheMission.MissionState.Completed)) {
				_userTouched = true;
				StartCoroutine(MissionPopup());
			}
		}
	}

	private IEnumerator MissionPopup() {
		MissionPopup missionPopup = Instantiate(_missionPopup) as MissionPopup;
		StopBellSFX();
		yield return StartCoroutine(animationController.PlaySlamAndWait());
		animationController.PlayTalk();

		PlayPopUpInfoSFX();
		missionPopup.Init();

		// Waits until the popup object is destroyed, since Unity makes a destroyed object compare
		// equal to null.
		while (missionPopup != null) {
			yield return null;
		}

		_userTouched = false;
	}


	private void UpdateAnimations() {
		if (_userTouched == true) {
			return;
		}
		
		if (CacheMission.HasMissionWithState(CacheMission.MissionState.MissionReadyToAccept) || CacheMission.HasMissionWithState(CacheMission.MissionState.Completed)) {
			missionBubble.SetActiveRecursively(true);
			Vector3 pos = gameObject.transform.position;
			float distanceBell = Mathf.Abs(pos.x - team.transform.position.x);

			if (distanceBell > slowBellDistance){
				animationController.PlayBellRingFast();
			}
			else{
				animationController.PlayBellRing();
			}

			PopupManager popupManager = PopupManager.Instance;

			// The bell keeps animating, but its sound stops while any popup is open.
			if(popupManager.IsAnyPopupOpen()){
				StopBellSFX();
			}
			else{
				PlayBellSFX();
			}
		}
		else {
			animationController.PlayIdle();
			missionBubble.SetActiveRecursively(false);
		}


	}

	public void Animate(bool animate) {
		animationController.Animate(animate);
	}

	private void OnDrawGizmos() {
		if(_debugInputArea) {
			Vector3 modelPos = modelContainer.transform.position;
			Rect inputArea = new Rect(modelPos.x - height / 2f, modelPos.y, height, height);
			
			Vector3 center = new Vector3(inputArea.center.x, inputArea.center.y, 0);
			Vector3 size = new Vector3(inputArea.width, inputArea.height, 0);
			Gizmos.DrawWireCube(center, size);
		}
	}

	private void PlayPopUpInfoSFX()
	{
		AudioClip sound = PrefabBankChar.Instance.GetHeraldPopUpInfoSFX();
		SoundManager.Instance.PlaySoundEffect(sound,false);
	}
	
	private void PlayMissionCompleteSFX()
	{
		AudioClip sound = PrefabBankChar.Instance.GetHeraldMissionCompleteSFX();
		SoundManager.Instance.PlaySoundEffect(sound,false);
	}

	private void PlayBellSFX()
	{
		// Checked so the call made every frame does not restart the clip.
		if(!bellSoundEmitter.isPlaying){
			bellSoundEmitter.Play();
		}
	}
	
	private void StopBellSFX()
	{
		if(bellSoundEmitter.isPlaying){
			bellSoundEmitter.Stop();
		}
	}
}
