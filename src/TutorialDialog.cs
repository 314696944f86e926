/*
 * A tutorial speech box pinned to a screen edge that moves through Hidden, Entering, Showing and
 * Exiting states driven by an InOutAnimation. It types its message out at a fixed rate and jumps
 * over RGBA( colour tags, then waits for a tap before hiding. Callers Init it with a side, may set
 * a portrait and a hidden button, call ShowText or ShowImmediate, then run WaitForClickAndHide as
 * a coroutine. A static counter, raised in Init and lowered in OnDestroy, backs IsAnyDialogOpen.
 */
using UnityEngine;
using System.Collections;

public class TutorialDialog : MonoBehaviour
{
	public enum Side 
	{
		Left,
		Right,
		LeftSecondary,
		RightSecondary
	}

	private enum State
	{
		Hidden,
		Entering,
		Showing,
		Exiting //"Showing" after this button is pressed to advance dialogs
	}

	/// <summary>
	/// At this rate a 250-character message takes 2.5 seconds to type out fully.
	/// </summary>
	private const float CHARACTERS_PER_SECOND = 100f;
	/// <summary>
	/// Only used when no hidden button is set: WaitForClickAndHide waits this long before it starts
	/// listening on the advance button.
	/// </summary>
	private const float MIN_DISPLAY_TIME = 2f;

	public InOutAnimation _inOutAnimation;
	public SpriteText     _text;
	public SpriteText     _action;
	public Transform      _portraitAnchor;
	public UIButton       _advanceButton;
	public PackedSprite _backgroundSprite;
	/// <summary>
	/// An outside button that, once given through SetHiddenButton, takes over click handling from
	/// _advanceButton; its z is changed while in use and restored from _originalZ in OnDestroy.
	/// </summary>
	private UIButton _hiddenButton;
	private float _originalZ;
	private bool _useHiddenButton = false;
	
	/// <summary>
	/// Shared by all instances: each Init adds one and each OnDestroy removes one.
	/// </summary>
	private static int _dialogCount = 0;
	public static bool IsAnyDialogOpen
	{
		get {return _dialogCount > 0;}
	}
	
	private State  _currentState = State.Hidden;
	/// <summary>
	/// Main text followed by action text; _splitTextIndex is where the action part begins and
	/// _charactersShown is the fractional typing cursor over the whole string.
	/// </summary>
	private string _targetText       = "";
	private int    _splitTextIndex   = 0;
	private float  _charactersShown  = 0;
	private Transform _currentPortrait = null;

	/// <summary>
	/// Start of the next "RGBA(" tag and its ")" so typing can jump over the tag in one step; both
	/// are -1 when the text has no tag, which gives an empty range.
	/// </summary>
	private int _lastTagIndex;
	private int _nextTagIndex;

	private bool _buttonClicked = false;

	private Side _side = Side.Left;

	private bool _useTapArea;
	/// <summary>
	/// Set by HideAndDestroy so that Update destroys the object once the out animation ends.
	/// </summary>
	private bool _hideAndDestroy = false;

	/// <summary>
	/// Set on drag, so a press that turns into a drag does not count as a click.
	/// </summary>
	private bool _moved = false;

	// ----------------------------------------------
	//
	// ----------------------------------------------
	public void Init(Side side, float yOffset = 0)
	{
		_side = side;
		_hiddenButton = null;
		_useHiddenButton = false;
		// SetupPosition reads _side, so _side must be assigned before this call.
		SetupPosition(yOffset);
		EnterState (State.Hidden);
		_advanceButton.gameObject.SetActiveRecursively (false);
		SetText (string.Empty, string.Empty, true);
		// Paired with the decrement in OnDestroy.
		_dialogCount++;
	}

	private void SetupPosition(float yOffset)
	{
		// Puts the dialog at the left or right edge of the GUI camera's orthographic view; with
		// orthographicSize 5 and aspect 1.6, x is -8 or 8.
		Camera cam = GUICamera.Instance.camera;
		float x = 0f;
		float aspectRatio = cam.aspect;
		float halfScreenX = aspectRatio * cam.orthographicSize;

		switch(_side)
		{
			case Side.Left:
			case Side.LeftSecondary:
				x = -halfScreenX;
			break;
			case Side.Right:
			case Side.RightSecondary:
				x = halfScreenX;
			break;
		}
		
		float y = 0f;
		// Height setup
		switch(_side)
		{
			case Side.Left:
			case Side.Right:
				// Primary dialogs hang from the top edge, lowered by yOffset.
				y = cam.orthographicSize - yOffset;
			break;
			case Side.LeftSecondary: 
			case Side.RightSecondary:
				// Secondary dialogs sit one background height (at world scale) below the top, so
				// they stack under a primary dialog.
				y = cam.orthographicSize - _backgroundSprite.height * _backgroundSprite.transform.lossyScale.y - yOffset - 0;
			break;
		}
		
		float z = -5f;
		
		transform.position = new Vector3 (x, y, z);
	}

	private void Update()
	{
		// After the in animation, Showing begins and the full text is set, but the typing step
		// below runs in the same frame and cuts it back to the current cursor unless typing is
		// already done.
		if (_currentState == State.Entering && !_inOutAnimation.IsPlayingAnimation())
		{
			EnterState(State.Showing);
			_text.Text = _targetText;
		}

		if (_currentState == State.Exiting && !_inOutAnimation.IsPlayingAnimation())
		{
			EnterState(State.Hidden);
			
			if (_hideAndDestroy)
			{
				// Return now because this object is being destroyed.
				Destroy(gameObject);
				return;
			}
		}

		if (_currentState == State.Showing)
		{
			// The cursor is already at the end of the message, so nothing changes.
			if (_charactersShown >= _targetText.Length)
			{
				return;
			}

			float charactersShown = _charactersShown;
			charactersShown += Time.deltaTime * CHARACTERS_PER_SECOND;
			// If the cursor lands inside the current tag, it jumps to the tag's ")" and the next
			// tag is looked up; with a tag from 10 to 24 and the cursor at 12.3, it moves to 24.3.
			if (Mathf.FloorToInt(charactersShown) >= _lastTagIndex && Mathf.FloorToInt(charactersShown) < _nextTagIndex)
			{
				charactersShown += _nextTagIndex - Mathf.FloorToInt(charactersShown);
				_lastTagIndex = _targetText.IndexOf("RGBA(", Mathf.FloorToInt(charactersShown));
				// When no further tag exists, both indices become the old ")" position, so the
				// range is empty and no more jumps happen.
				_lastTagIndex = _lastTagIndex < 0 ? _nextTagIndex : _lastTagIndex;
				_nextTagIndex = _targetText.IndexOf(")", _lastTagIndex);
			}
			// Keeps the Substring calls below within the string.
			charactersShown = Mathf.Clamp(charactersShown, 0, (float)_targetText.Length);

			int intCharactersShown = Mathf.FloorToInt(charactersShown);
			// The main label never shows characters past _splitTextIndex; those go to _action.
			_text.Text = _targetText.Substring (0, Mathf.Min(intCharactersShown, _splitTextIndex));
			if (intCharactersShown > _splitTextIndex)
			{
				// If the main text's bottom, less one character height, is lower than the action
				// label, the label is moved down to that line so the two do not overlap.
				if (_text.BottomRight.y - _text.characterSize < _action.transform.localPosition.y)
				{	
					_action.transform.localPosition = new Vector3 (_action.transform.localPosition.x, 
					                                               _text.BottomRight.y - _text.characterSize,
					                                               _action.transform.localPosition.z); 
				}

				// With main text of length 20 and 26 characters shown, the action label shows 6
				// characters.
				_action.Text = _targetText.Substring (_splitTextIndex, intCharactersShown - _splitTextIndex);
			}
			else
			{
				_action.Text = string.Empty;
			}

			// Progress is stored only while typing is incomplete; after the clamp it reaches the
			// full length, and the early return then stops further work.
			if (_charactersShown < _targetText.Length)
			{
				_charactersShown = charactersShown;
			}
		}
	}

	// ----------------------------------------------
	//
	// ----------------------------------------------
	public void SetPortrait(PortraitFace face)
	{
		GameObject src = PrefabBankTutorial.Instance.GetPortraitPrefab(face);
		SetPortraitPrefab(src);
	}
	
	public void SetHiddenButton(UIButton hiddenBtn)
	{
		if (hiddenBtn != null)
		{
			_useHiddenButton = true;
			// Saved so OnDestroy can put the button back at its own depth.
			_originalZ = hiddenBtn.transform.position.z;
			_hiddenButton = hiddenBtn;
			// Moves the button to 0.1 less than the dialog's z so it lines up in depth with the
			// dialog.
			_hiddenButton.transform.position = new Vector3(_hiddenButton.transform.position.x,
															_hiddenButton.transform.position.y,
															transform.position.z-0.1f);
			
		    // Clicks on this button reach _buttonClicked through SetBtnClicked.
		    _hiddenButton.AddInputDelegate (SetBtnClicked);
		}
	}
	
	/// <summary>
	/// Works like InputDelegate but with the opposite _useHiddenButton test, so only one of the two
	/// handlers can ever register a click.
	/// </summary>
	void SetBtnClicked(ref POINTER_INFO info)
	{
		if (info.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			_moved = false;
		}
		else if (info.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			_moved = true;
		}
		else if(!_moved)
		{
			if (info.evt == POINTER_INFO.INPUT_EVENT.RELEASE || info.evt == POINTER_INFO.INPUT_EVENT.TAP 
				|| info.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE)
			{
				if (_useHiddenButton)
				{
					_buttonClicked = true;	
				}		
			}
		}
	}


	private void SetPortraitPrefab(GameObject prefab)
	{
		// Only one portrait exists at a time; the previous one is destroyed.
		if (_currentPortrait != null)
		{
			Destroy(_currentPortrait.gameObject);
		}

		GameObject go = Instantiate(prefab) as GameObject;
		
		_currentPortrait = go.transform;
		_currentPortrait.parent = _portraitAnchor;
		_currentPortrait.localPosition = Vector3.zero;
		_currentPortrait.localRotation = Quaternion.identity;
		_currentPortrait.localScale = Vector3.one * 33.3f;

		// Left-side portraits are mirrored on x, giving a scale of (-33.3, 33.3, 33.3).
		if (_side == Side.Left || _side == Side.LeftSecondary)
		{
			_currentPortrait.localScale = new Vector3(-_currentPortrait.localScale.x, 
			                                          _currentPortrait.localScale.y, 
			                                          _currentPortrait.localScale.z);
		}

        // The portrait follows the anchor's active state, so a portrait set while Hidden stays
        // hidden until EnterState turns the anchor on.
        go.active = _portraitAnchor.gameObject.active;
	}


	// ----------------------------------------------
	//
	// ----------------------------------------------
	public void ShowText(string text, string actionText)
	{
		// The in animation starts only from Hidden or Exiting; if the dialog is already Entering
		// or Showing, the text is replaced and typing restarts from zero.
		if (_currentState == State.Exiting || _currentState == State.Hidden)
		{
			EnterState(State.Entering);
		}
		SetText(text, actionText, false);
	}
	
	public void ShowImmediate(string text, string actionText)
	{
		// Skips the in animation.
		EnterState(State.Showing);
		SetText(text, actionText, true);
	}

	// ----------------------------------------------
	//
	// ----------------------------------------------
	public void Hide()
	{
		EnterState(State.Exiting);
	}
	
	public void HideAndDestroy()
	{
		_hideAndDestroy = true;
		Hide();
	}
	
	public void HideImmediate()
	{
		EnterState(State.Hidden);
	}

	// ----------------------------------------------
	//
	// ----------------------------------------------
	private void EnterState(State state)
	{
		// Sets which parts are visible for each state; the text labels are active only in Showing,
		// and each state either plays or samples the matching in or out animation.
		switch(state)
		{
		case State.Hidden:
			_portraitAnchor.gameObject.SetActiveRecursively(false);
			_text.gameObject.active = false;
			_action.gameObject.active = false;
			_inOutAnimation.SampleInAnimationStart();
			break;
		case State.Entering:
			_portraitAnchor.gameObject.SetActiveRecursively(true);
			_text.gameObject.active = false;
            _action.gameObject.active = false;
			_inOutAnimation.PlayInAnimation(0f);
			break;
		case State.Showing:
			_portraitAnchor.gameObject.SetActiveRecursively(true);
			_text.gameObject.active = true;
            _action.gameObject.active = true;
            _inOutAnimation.SampleOutAnimationStart();
			break;
		case State.Exiting:
			_portraitAnchor.gameObject.SetActiveRecursively(true);
			_text.gameObject.active = false;
			_action.gameObject.active = false;
			_inOutAnimation.PlayOutAnimation(0f);
			break;
		}

		_currentState = state;
	}

	private void SetText(string text, string actionText, bool showImmediate)
	{
		// Joined so that one typing cursor covers both parts.
		_targetText = text + actionText;
		_splitTextIndex = text.Length;
		// Set up the first tag range; -1 from a missing tag leaves an empty range.
		_lastTagIndex = _targetText.IndexOf("RGBA(");
		_nextTagIndex = _targetText.IndexOf(")");

		if (showImmediate)
		{
			// Marks the message as fully typed, so Update's typing step returns early.
			_charactersShown = _targetText.Length;
		}
		else
		{
			_charactersShown = 0;
		}
	}

	/// <summary>
	/// Handler for the advance button; it counts a click only when no hidden button is in use.
	/// </summary>
	private void InputDelegate(ref POINTER_INFO info)
	{
		if (info.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			_moved = false;
		}
		else if (info.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			_moved = true;
		}
		else if (!_moved)
		{
			if (info.evt == POINTER_INFO.INPUT_EVENT.RELEASE || info.evt == POINTER_INFO.INPUT_EVENT.TAP
					|| info.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE)
			{
				if (!_useHiddenButton)
				{
					_buttonClicked = true;
				}
			}
		}
	}

	/// <summary>
	/// Coroutine that, with no hidden button, waits MIN_DISPLAY_TIME and then listens on the
	/// advance button; it shows that button, checks each frame until a click arrives or a popup
	/// opens, then hides the dialog or hides and destroys it.
	/// </summary>
	public IEnumerator WaitForClickAndHide(bool hideAndDestroy = false)
	{
		if (_hiddenButton == null)
		{
			yield return new WaitForSeconds(MIN_DISPLAY_TIME);
			_advanceButton.AddInputDelegate(InputDelegate);
		}
		
		_advanceButton.gameObject.SetActiveRecursively(true);

		_buttonClicked = false;
		// An open popup ends the wait just as a click does.
		while (!_buttonClicked && !PopupManager.Instance.IsAnyPopupOpen())
		{
			yield return null;
		}

		_advanceButton.gameObject.SetActiveRecursively(false);
		
		_buttonClicked = false;

		
		if(!hideAndDestroy)
		{
			Hide();
		} 
		else 
		{
			HideAndDestroy();
		}
	}

	private void OnDestroy()
	{
		// Gives the hidden button back its original depth and removes this dialog's handler from
		// it.
		if (_hiddenButton != null)
		{
			_hiddenButton.transform.position = new Vector3(_hiddenButton.transform.position.x,		
				                                               _hiddenButton.transform.position.y, _originalZ);
			_hiddenButton.RemoveInputDelegate(SetBtnClicked);
		}
		_dialogCount--;
	}
}
