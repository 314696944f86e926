/*
 * Shows whether the player is linked to Facebook and lets them log in or out. A single button is
 * rewired by method name between OnLogin and OnLogout, so those method names must not change.
 * Logging in waits for the FacebookLogin callback before SetupGUI redraws. Logging out redraws at
 * once as logged out. When FBManager reports Facebook as unsupported, SetupGUI deactivates the
 * whole object instead.
 */
using UnityEngine;
using System;

public class PlayerAccountFacebook : MonoBehaviour {
	public SpriteText _facebookNameLabel;
	public UIButton _loginButton;

	public SpriteText _loginDescriptionText;

	/////////////////////////////////////
	///////// GENERIC METHODS ///////////
	/////////////////////////////////////

	private void Awake() {
		// The button calls its target by method name, so the target must be set before SetupGUI
		// picks the method.
		_loginButton.scriptWithMethodToInvoke = this;

		SetupGUI(FBManager.IsSessionValid);
	}

	/////////////////////////////////////
	/////////// BUTTON CALLS ////////////
	/////////////////////////////////////

	private void OnLogin() {
		FacebookLogin facebookLogin = new FacebookLogin(this, new Action<bool>(OnLoginFinished));
		facebookLogin.Login();
	}

	private void OnLogout() {
		// No callback is passed, so nothing reports back when the logout finishes; the GUI is
		// forced to the logged-out state below.
		FacebookLogin facebookLogin = new FacebookLogin(this, null);
		facebookLogin.Logout();

		SetupGUI(false);
	}

	/////////////////////////////////////
	/////////// CALLBACKS ///////////////
	/////////////////////////////////////

	private void OnLoginFinished(bool success) {
		SetupGUI(success);
	}

	/////////////////////////////////////
	////////////// MISC /////////////////
	/////////////////////////////////////

	private void SetupGUI(bool isLoggedIn) {
		if (!FBManager.IsFacebookSupported()) {
			// hide this component if it is not supported
			gameObject.SetActiveRecursively(false);

			return;
		}

		// Shown when logged out, and also used if the login callback reports failure.
		string linkedName = "none";

		if (isLoggedIn) {
			_loginButton.methodToInvoke = "OnLogout";
            _loginButton.Text = "Logout";

			linkedName = FBManager.FacebookName;
            _loginDescriptionText.gameObject.SetActiveRecursively(false);
		} else {
			_loginButton.methodToInvoke = "OnLogin";
            _loginButton.Text = "Login";

            _loginDescriptionText.gameObject.SetActiveRecursively(true);
		}

		// Accents are stripped before display, so "José" is shown as "Jose".
		LabelResize.SetTextAndResize(_facebookNameLabel, StringUtil.RemoveAccents(linkedName));
	}
}
