/*
 * Tracks each active pointer as a TouchInfo record keyed by finger id, and turns raw pointer input
 * into POINTER_INFO events such as press, drag, release and tap. Each frame, Update first drops
 * the records that ended on the previous frame. It then feeds every Unity touch to TouchEvent,
 * which creates a record on Began or updates the matching one, and fills in screen and world
 * deltas. EventByInfo maps the touch phase to an event and marks a touch as dragging once it
 * strays more than the threshold from its start. While input is disabled or the level is not
 * RUNNING, each of the three event handlers empties the list. Other scripts reach the component
 * through the static Instance and query records by id, by hit object, or as the newest touch not
 * acting on a button.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// State of one pointer, overwritten on each event the handlers receive for its id, so position and
/// deltas always describe the latest frame.
/// </summary>
public class TouchInfo
{
	public int id;
	public POINTER_INFO.INPUT_EVENT evt;
	public Vector3 touchPosition;
	public Vector3 touchDelta;
	public Vector3 lastTouchPosition;
	/// <summary>
	/// Displacement from the press position to the current one; EventByInfo compares its magnitude
	/// against the drag threshold.
	/// </summary>
	public Vector3 InitialDelta {
		get { return touchPosition - initialPos; }
	}
	public Vector3 worldTouchDelta;
	/// <summary>
	/// GetLastNonActingTouch skips records where this is true.
	/// </summary>
	public bool buttonActing;
	public Vector3 initialPos;
	public bool dragging;
	/// <summary>
	/// TAP is only assigned when a touch ends without having dragged, and Update removes such
	/// records on the next frame.
	/// </summary>
	public bool IsTapEvent { get { return evt == POINTER_INFO.INPUT_EVENT.TAP; } }
	public Vector3 TouchToWorldPosition { get { return Camera.mainCamera.ScreenToWorldPoint(touchPosition); } }
	
	public TouchInfo (int fingerId, Vector3 initialPosition)
	{
		id = fingerId;
		lastTouchPosition = initialPosition;
		touchPosition = initialPosition;
		initialPos = initialPosition;
		touchDelta = Vector3.zero;
		worldTouchDelta = Vector3.zero;
		dragging = false;
	}
}

public class InputInfo : MonoBehaviour {

	/// <summary>
	/// Measured in screen pixels and compared after the distance is truncated to an int, so a move
	/// of 10.9 px does not count as a drag but 11 px does.
	/// </summary>
	private const int _inputThreshold = 10; // Threshold in order to consider it a drag.
	
	// Static fields.
	private static InputInfo _instance;
	
	#region Public Properties
	
	public static InputInfo Instance {
		get{ return _instance;}
	}
	
	/// <summary>
	/// Write-only; it just forwards to Unity's global multitouch flag.
	/// </summary>
	public static bool MultiTouchEnabled {
		set{
			Input.multiTouchEnabled = value;
		}
	}
	
	#endregion
	
	#region Private/Protected Fields
	
	// Gameflow locking control.
	private bool enableInput = true;
	
	/// <summary>
	/// Holds at most one live record per id in normal flow; every lookup by id uses Find, which
	/// returns the first match.
	/// </summary>
	private List<TouchInfo> touchList = new List<TouchInfo> ();
	/// <summary>
	/// Lets TouchEventMouse tell Moved from Stationary while the button is held.
	/// </summary>
	private Vector3 _lastMousePos = Vector3.zero;
	
	#endregion
	
	#region MonoBehaviour Lifecycle
	
	void Awake ()
	{
		// The most recently awakened component becomes the shared instance.
		_instance = this;
	}
	
	void OnDestroy ()
	{
		_instance = null;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (touchList.Count > 0) {
			// This runs before the new touches are processed, so a finished touch stays in the
			// list, with its final event, for the rest of the frame in which it ended.
			touchList.RemoveAll( delegate(TouchInfo obj) {
				return (obj.evt == POINTER_INFO.INPUT_EVENT.RELEASE || obj.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF || obj.evt == POINTER_INFO.INPUT_EVENT.TAP);
			});
		}
		for(int i = 0; i < Input.touches.Length; i++)
			TouchEvent (Input.touches[i]);
	}
	
	#endregion
	
	#region Public Methods
	
	/// <summary>
	/// Casts a ray from viewCamera through each touch position and returns the first touch whose
	/// ray hits the button collider's axis-aligned bounds; returns null if there is no button, no
	/// collider or no hit.
	/// </summary>
	public TouchInfo TouchForObject (Camera viewCamera, GameObject button)
	{
		return (button != null) ? touchList.Find ( obj => ((button.collider != null) && (button.collider.bounds.IntersectRay(viewCamera.ScreenPointToRay (obj.touchPosition))) )) : null;
	}
	
	public TouchInfo TouchForId (int id)
	{
		return touchList.Find ( obj => obj.id == id);
	}

	/// <summary>
	/// An id with no record reports NO_CHANGE rather than failing.
	/// </summary>
	public POINTER_INFO.INPUT_EVENT EventForTouchId (int id)
	{
		TouchInfo info = touchList.Find ( obj => obj.id == id);
		return (info != null ? info.evt : POINTER_INFO.INPUT_EVENT.NO_CHANGE);
	}
		
	/// <summary>
	/// Takes events that EZGUI has already classified, so no phase mapping happens here; any event
	/// outside the five listed, for example RELEASE_OFF, leaves the records untouched.
	/// </summary>
	private void TouchEventEZGUI (POINTER_INFO info)
	{
		if (!EnableInput || LevelManager.GetInstance().state != IngameState.RUNNING) {
			if (touchList.Count > 0) {
				touchList.Clear ();
			}
			return;
		}
			
		TouchInfo modifyingObj = null;
		if (info.evt == POINTER_INFO.INPUT_EVENT.PRESS || info.evt == POINTER_INFO.INPUT_EVENT.DRAG || info.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || info.evt == POINTER_INFO.INPUT_EVENT.RELEASE || info.evt == POINTER_INFO.INPUT_EVENT.TAP){
			if (info.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
				TouchInfo newInfo = new TouchInfo (info.id, info.devicePos);
				touchList.Add (newInfo);
				modifyingObj = newInfo;
			} else {
				if (touchList.Count > 0) {
					modifyingObj = touchList.Find ( obj => obj.id == info.id);
					if (modifyingObj == null){
						return;
					}
				} else {
					return;
				}
			}
			
			// On PRESS, last and current positions are equal, so the first world delta is zero.
			modifyingObj.lastTouchPosition = (info.evt == POINTER_INFO.INPUT_EVENT.PRESS ? info.devicePos : modifyingObj.touchPosition);
			modifyingObj.touchPosition = info.devicePos;
			modifyingObj.worldTouchDelta = Camera.mainCamera.ScreenToWorldPoint (modifyingObj.touchPosition) - Camera.mainCamera.ScreenToWorldPoint (modifyingObj.lastTouchPosition);
			modifyingObj.evt = info.evt;
			modifyingObj.touchDelta = info.inputDelta;
			// Once set, dragging stays true for the rest of the touch.
			modifyingObj.dragging = modifyingObj.dragging || info.evt == POINTER_INFO.INPUT_EVENT.DRAG;
		}
	}
	
	private void TouchEvent (Touch touchInfo)
	{	
		if (!EnableInput || LevelManager.GetInstance().state != IngameState.RUNNING) {
			if (touchList.Count > 0) {
				touchList.Clear ();
			}
			return;
		}
			
		TouchInfo modifyingObj = null;
		if (touchInfo.phase == TouchPhase.Began){
			// Unity gives touch positions as 2D, so z is 0.
			TouchInfo newInfo = new TouchInfo (touchInfo.fingerId, new Vector3 (touchInfo.position.x, touchInfo.position.y));
			touchList.Add (newInfo);
			modifyingObj = newInfo;
		} else {
			if (touchList.Count > 0) {
				// Non-Began phases for a finger with no record are ignored, for example a touch
				// that began while input was disabled.
				modifyingObj = touchList.Find ( obj => obj.id == touchInfo.fingerId);
				if (modifyingObj == null){
					return;
				}
			} else {
				return;
			}
		}
		
		// Example: previous position (100,200) and new position (104,203) give lastTouchPosition
		// (100,200); worldTouchDelta is then the difference of their world points.
		modifyingObj.lastTouchPosition = (touchInfo.phase == TouchPhase.Began ? new Vector3 (touchInfo.position.x, touchInfo.position.y) : modifyingObj.touchPosition);
		modifyingObj.touchPosition = new Vector3 (touchInfo.position.x, touchInfo.position.y);
		modifyingObj.worldTouchDelta = Camera.mainCamera.ScreenToWorldPoint (modifyingObj.touchPosition) - Camera.mainCamera.ScreenToWorldPoint (modifyingObj.lastTouchPosition);
		// Runs after touchPosition is updated so that InitialDelta sees the current position; it
		// may also set dragging as a side effect.
		modifyingObj.evt = EventByInfo(modifyingObj, touchInfo.phase);
		modifyingObj.touchDelta = new Vector3 (touchInfo.deltaPosition.x, touchInfo.deltaPosition.y);
	}
	
	/// <summary>
	/// Stationary, and any other unlisted phase, yields NO_CHANGE.
	/// </summary>
	private POINTER_INFO.INPUT_EVENT EventByInfo (TouchInfo currentInfo, TouchPhase phase)
	{
		if (phase == TouchPhase.Began) {
			return POINTER_INFO.INPUT_EVENT.PRESS;
		} else if (phase == TouchPhase.Moved) {
			// Example: a press at (100,100) that moves to (107,107) gives a distance of 9.9,
			// truncated to 9, so it is not yet dragging; at (108,108) the distance is 11.3,
			// truncated to 11, which exceeds 10. Moved always reports DRAG, whether or not the
			// flag is set.
			currentInfo.dragging = currentInfo.dragging || ((int)currentInfo.InitialDelta.magnitude > _inputThreshold);
			return POINTER_INFO.INPUT_EVENT.DRAG;
		} else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) {
			if (currentInfo.dragging){
				return POINTER_INFO.INPUT_EVENT.RELEASE;
			} else {
				return POINTER_INFO.INPUT_EVENT.TAP;
			}
		}
		return POINTER_INFO.INPUT_EVENT.NO_CHANGE;
	}
	
	/// <summary>
	/// Remembers the last synthesized mouse phase, so a release that is missed still produces
	/// exactly one Ended before the method goes idle.
	/// </summary>
	private TouchPhase _lastPhase = TouchPhase.Ended;
	private void TouchEventMouse ()
	{
		if (!EnableInput || LevelManager.GetInstance().state != IngameState.RUNNING) {
			if (touchList.Count > 0) {
				touchList.Clear ();
			}
			return;
		}
		
		TouchPhase phase;
		if (Input.GetMouseButtonDown (0)) {
			phase = TouchPhase.Began;
		} else if (Input.GetMouseButtonUp (0)) {
			phase = TouchPhase.Ended;
		} else if (Input.GetMouseButton (0)) {
			if (_lastMousePos != Input.mousePosition) {
				phase = TouchPhase.Moved;
			} else {
				phase = TouchPhase.Stationary;
			}
			
			_lastMousePos = Input.mousePosition;
		} else {
			// The button is up but no Ended was sent yet, so one is generated now; otherwise there
			// is nothing to report.
			if (_lastPhase != TouchPhase.Ended) {
				phase = TouchPhase.Ended;
			} else {
				return;
			}
		}
		
		TouchInfo modifyingObj = null;
		// The mouse always uses id 0, which is the same as the first finger id.
		int mouseId = 0;
		if (phase == TouchPhase.Began){
			TouchInfo newInfo = new TouchInfo (mouseId, new Vector3 (Input.mousePosition.x, Input.mousePosition.y));
			touchList.Add (newInfo);
			modifyingObj = newInfo;
		} else {
			if (touchList.Count > 0) {
				modifyingObj = touchList.Find ( obj => obj.id == mouseId);
			} else {
				return;
			}
		}
		
		modifyingObj.lastTouchPosition = (phase == TouchPhase.Began ? new Vector3 (Input.mousePosition.x, Input.mousePosition.y) : modifyingObj.touchPosition);
		modifyingObj.touchPosition = new Vector3 (Input.mousePosition.x, Input.mousePosition.y);
		modifyingObj.worldTouchDelta = Camera.mainCamera.ScreenToWorldPoint (modifyingObj.touchPosition) - Camera.mainCamera.ScreenToWorldPoint (modifyingObj.lastTouchPosition);
		modifyingObj.evt = EventByInfo(modifyingObj, phase);
		// The mouse has no per-frame delta of its own, so it is derived from the two stored
		// positions.
		modifyingObj.touchDelta = modifyingObj.touchPosition - modifyingObj.lastTouchPosition;
		_lastPhase = phase;
	}
	
	/// <summary>
	/// Returns the most recently added record whose buttonActing is false, or null if there is
	/// none.
	/// </summary>
	public TouchInfo GetLastNonActingTouch {
		get {
			return touchList.FindLast( obj => (!obj.buttonActing) );
		}
	} 
	
	/// <summary>
	/// The setter also locks or unlocks a UIManager on the same GameObject when one exists; the
	/// touch list is cleared on the next handler call while input is off.
	/// </summary>
	public bool EnableInput {
		get {
			return enableInput;
		}
		
		set {
			enableInput = value;
			
			UIManager uiManager = GetComponent<UIManager>();
			if (uiManager != null)
			{
				if (value)
				{
					uiManager.UnlockInput();
				}
				else
				{
					uiManager.LockInput();
				}
			}
		}
	}
			
	#endregion
}
