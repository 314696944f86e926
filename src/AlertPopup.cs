/*
 * Shows a native Android alert through EtceteraAndroid and records which button was pressed.
 * Create builds a persistent GameObject, Init subscribes to the manager's click event, Start shows
 * the alert after Create returns, and the handler stores the clicked index and unsubscribes.
 * Callers poll WasClicked or yield on WaitForClick before reading GetOptionClicked.
 */
using UnityEngine;
using System;
using System.Collections;

public class AlertPopup : MonoBehaviour
{
	protected string _title;
	protected string _message;
	protected string[] _buttons;
	protected bool _buttonWasClicked;
	protected int _buttonIndexClicked;
	
	public AlertPopup()
	{
	}
	
	public static AlertPopup Create(string title, string message, string[] buttons)
	{
		AlertPopup popup = new GameObject().AddComponent<AlertPopup>();
		popup.Init(title, message, buttons);
		return popup;
	}
	
	protected void Init(string title, string message, string[] buttons)
	{
		_title = title;
		_message = message;
		_buttons = buttons;
		_buttonWasClicked = false;
		
		gameObject.name = "AlertPopup " + RandomExtended.GenerateString(10);
		// Keeps the popup alive across scene loads so the click event can still reach it.
		DontDestroyOnLoad(gameObject);
		EtceteraAndroidManager.alertButtonClickedEvent += AlertBtnClicked;
	}
	
	protected void Start()
	{
		// With zero or more than two buttons only an error is logged and no alert is shown.
		if (_buttons.Length == 1)
		{
			EtceteraAndroid.showAlert(_title, _message, _buttons[0]);
		}
		else if (_buttons.Length == 2)
		{
			EtceteraAndroid.showAlert(_title, _message, _buttons[0], _buttons[1]);
		}
		else
		{
			Debug.LogError("Alert popup only supports 1 or 2 buttons");
		}
	}
	
	protected virtual void AlertBtnClicked(string buttonClicked)
	{
		_buttonWasClicked = true;
		// Matches by button text, so duplicate labels give the first index and an unknown label
		// gives -1.
		_buttonIndexClicked = Array.FindIndex(_buttons, x => x == buttonClicked );
		
		EtceteraAndroidManager.alertButtonClickedEvent -= AlertBtnClicked;
	}
	
	public bool WasClicked()
	{
		return _buttonWasClicked;
	}
	
	public int GetOptionClicked()
	{
		return _buttonIndexClicked;
	}
	
	public IEnumerator WaitForClick()
	{
		while (true)
		{
			if (WasClicked())
			{
				break;
			}
			
			yield return null;
		}
	}
}
