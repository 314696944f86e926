/*
 * Content shown when the player is not logged in to Facebook. Init wires the login button, hides
 * the popup's line separator and clears the busy flag. Pressing the button starts a login, and a
 * successful login makes the tab rebuild its content.
 */
using UnityEngine;

public class FriendsContentLoggedOff : FriendsContent
{
	public UIButton _facebookLoginButton;
	public AccountConflictPopup _accountConflictPopupPrefab;
	
	public override void Init(FriendsRankingTab friendsContentController)
	{
		base.Init(friendsContentController);
		
		_facebookLoginButton.scriptWithMethodToInvoke = this;
		_facebookLoginButton.methodToInvoke = "OnFacebookLoginButton";

		Hierarchy.EnsureGameObjectActivity(_friendsContentController.RankingPopup._lineSeparator, false);
		_friendsContentController.SetBusy(false);
	}
	
	private void OnFacebookLoginButton()
	{
		//If it is busy then ignore login action
		if (_friendsContentController.IsBusy)
		{
			return;
		}
		
		// Setting busy first makes repeated presses return early until new content clears the
		// flag.
		_friendsContentController.SetBusy(true);
		
		FacebookLogin login = new FacebookLogin(_friendsContentController, OnFacebookLoginFinished, _accountConflictPopupPrefab);
		login.Login();
	}
	
	private void OnFacebookLoginFinished(bool success)
	{
		if (success)
		{
			_friendsContentController.Show();
		}
	}
}
