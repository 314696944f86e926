/*
 * Opens a popup when a tap lands inside a rectangle that moves with this object, and re-enables
 * input only once that popup is gone. Update checks the latest non-acting touch every frame. The
 * coroutine turns input off while the popup exists, so further taps can't spawn more popups.
 */
using System;
using System.Collections;
using UnityEngine;

public class EventCharacterButton : MonoBehaviour
{
	public Rect _buttonArea;
	
	public bool _debugButton;
	
	bool _blockInput;
	
	bool _inputEnabled = true;
	
	void Update()
	{
		TouchInfo lastNonActingTouch = InputInfo.Instance.GetLastNonActingTouch;
		
		Rect r = new Rect(_buttonArea);
		// The rect is centred on the transform plus the _buttonArea offset; for example, width 2
		// at x position 5 spans 4 to 6.
		r.x = this.transform.position.x + r.x - (r.width * 0.5f);
		r.y = this.transform.position.y + r.y - (r.height * 0.5f);
		
		if(_inputEnabled && !_blockInput && !PopupManager.Instance.IsAnyPopupOpen() && lastNonActingTouch != null && lastNonActingTouch.IsTapEvent && ValidTouchLocation(lastNonActingTouch) && r.Contains(lastNonActingTouch.TouchToWorldPosition))
		{
			StartCoroutine(ShowEventPopup());
		}
	}
	
	public void SetBlockInput(bool block)
	{
		_blockInput = block;
	}
	
	IEnumerator ShowEventPopup()
	{
		_inputEnabled = false;
		var go = Instantiate(PrefabBank.Instance.prefabBankModeHomeCastle.themedSeasonSetPopupPrefab) as ThemedSeasonPopup;
		
		// A destroyed Unity object compares equal to null, so this waits until the popup is
		// destroyed.
		while(go != null)
		{
			yield return null;
		}
		
		_inputEnabled = true;
	}
	
	bool ValidTouchLocation(TouchInfo touch)
	{
		Vector2 bounds = LevelManager.GetInstance().team._homeCastleInputLimits;
		
		// The bounds are fractions of screen width, with x as the left limit and y as the right,
		// both exclusive.
		return touch.touchPosition.x > Screen.width * bounds.x && touch.touchPosition.x < Screen.width * bounds.y;
	}
	
	void OnDrawGizmos()
	{
		if(_debugButton)
		{
			Gizmos.color = Color.white;
			// DrawWireCube centres on the point, matching the centred hit rect.
			Gizmos.DrawWireCube(transform.position + new Vector3(_buttonArea.x, _buttonArea.y), new Vector3(_buttonArea.width, _buttonArea.height));
		}
	}
}
