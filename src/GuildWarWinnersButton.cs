/*
 * Turns a rectangle around this object into a tap target that opens the end-of-season popup. Each
 * frame, Update builds the world-space hit rectangle and tests the last tap against the input
 * flags, any open popups and a horizontal screen band. On a hit it starts ShowPopup, which keeps
 * input disabled until the popup object is destroyed.
 */
using System.Collections;
using UnityEngine;

public class GuildWarWinnersButton : MonoBehaviour
{
	public Rect 	_buttonArea;
	public bool 	_debugButton;

	private bool	_blockInput = false;
	private bool	_inputEnabled = true;

	void 	Update ()
	{
		TouchInfo 	touchInfo = InputInfo.Instance.GetLastNonActingTouch;
		Rect 		clickArea = new Rect (_buttonArea);

		// The x and y of _buttonArea are an offset from the transform, and subtracting half the
		// size centres the rectangle; for example, position x 10, offset 0 and width 4 give a span
		// from 8 to 12.
		clickArea.x = this.transform.position.x + _buttonArea.x - (_buttonArea.width * 0.5f);
		clickArea.y = this.transform.position.y + _buttonArea.y - (_buttonArea.height * 0.5f);

		if (_inputEnabled
			&& (!_blockInput
			&& (!PopupManager.Instance.IsAnyPopupOpen ())
			&& (touchInfo != null)
			&& (touchInfo.IsTapEvent)
			&& ValidTouchLocation (touchInfo))
			&& clickArea.Contains (touchInfo.TouchToWorldPosition))
		{
			StartCoroutine(ShowPopup());
		}
	}

	public void SetBlockInput(bool block)
	{
		_blockInput = block;
	}

	private IEnumerator ShowPopup()
	{
		// Clearing _inputEnabled first stops further taps from opening a second popup while this
		// one exists.
		_inputEnabled = false;

		EndSeasonPopup popup = Instantiate (PrefabBank.Instance.prefabBankModeHomeCastle.endSeasonPopup) as EndSeasonPopup;
		popup.Init ();

		// A destroyed Unity object compares equal to null, so this loop ends once the popup
		// destroys itself.
		while (popup != null)
		{
			yield return null;
		}

		_inputEnabled = true;
	}

	private bool 	ValidTouchLocation(TouchInfo touch)
	{
		Vector2 limits = LevelManager.GetInstance().team._homeCastleInputLimits;
		// The limits are fractions of screen width; with limits (0.2, 0.8) on a 1000-pixel screen,
		// only x strictly between 200 and 800 passes.
		return touch.touchPosition.x > (Screen.width * limits.x) && touch.touchPosition.x < (Screen.width * limits.y);
	}

	void	OnDrawGizmos()
	{
		if (_debugButton)
		{
			Gizmos.color = Color.white;
			Gizmos.DrawWireCube(this.transform.position + new Vector3(_buttonArea.x, _buttonArea.y), new Vector3(_buttonArea.width, _buttonArea.height));
		}
	}
}
