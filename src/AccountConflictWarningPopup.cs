using UnityEngine;

/// <summary>
/// A popup class which shows the warning, when user logged in with google account that bound to another account.
/// </summary>
public class AccountConflictWarningPopup : MonoBehaviour
{
	public string _popupDescription;
	public SpriteText _popupDescriptionLabel;
	public UIButton _warningPopupYesButton;
	public UIButton _warningPopupNoButton;

	public System.Action EventOnYesPressed;
	public System.Action EventOnNoPressed;

	public void Awake()
	{
		// Starts hidden so the popup only appears once Show is called.
		Hide();
	}

	/// <summary>
	/// Show the AccountConflictWarningPopup
	/// </summary>
	/// <param name="playerName">Active user name that signed in FB.</param>
	/// <param name="newGCAccount">google+  account's nick name that is currently logged in.</param>
	public void Show(string playerName, string newGCAccount)
	{
		// _popupDescription is a format string: {0} takes playerName and {1} takes newGCAccount.
		// Any higher placeholder makes string.Format throw.
		string descriptionText = string.Format(_popupDescription, playerName, newGCAccount);
		
		_popupDescriptionLabel.text = descriptionText;
		_warningPopupYesButton.AddInputDelegate(OnYesPressed);
		_warningPopupNoButton.AddInputDelegate(OnNoPressed);
		gameObject.SetActiveRecursively(true);
	}

	/// <summary>
	/// Hide the AccountConflitWarningPopup
	/// </summary>
	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Handle On Yes Pressed Event
	/// </summary>
	/// <param name="inf">Event Info</param>
	public void OnYesPressed(ref POINTER_INFO inf)
	{
		// Only a tap answers the popup. Other pointer events on the button are ignored.
		if (inf.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (EventOnYesPressed != null)
				EventOnYesPressed();

			// Hides after the listener runs, also when no listener is set.
			Hide();
		}
	}

	/// <summary>
	/// Handle On No Pressed Event
	/// </summary>
	/// <param name="inf">Event Info</param>
	public void OnNoPressed(ref POINTER_INFO inf)
	{
		if (inf.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (EventOnNoPressed != null)
				EventOnNoPressed();

			Hide();
		}
	}
}
