/*
 * Runs Facebook login for a MonoBehaviour that hosts its coroutines. Login subscribes to
 * FBManager's info event, and GetFacebookInfo unsubscribes again. GetFacebookInfo maps the error
 * string to a popup or message, logs out on any error and reports the result to the callback. If
 * the Facebook id already belongs to another account, that account's details are fetched and a
 * conflict popup is shown. The popup either just closes or, when the remote account is chosen,
 * migrates and restarts the app under the remote id.
 */
using System;
using System.Collections;
using UnityEngine;

public class FacebookLogin {

	private FacebookDetailsRequest.ResponseFBDetails _fbDetailsResponse = null;

	private AccountConflictPopup _accountConflictPopupPrefab;
	private AccountConflictPopup _accountConflictPopup;

	private MonoBehaviour _controller;

	private Action<bool> _onLoginFinished;

	/// <summary>
	/// Without a prefab argument, the shared popup from PrefabBankManagement is used.
	/// </summary>
	public FacebookLogin(MonoBehaviour controller, Action<bool> loginFinishedEvent = null, AccountConflictPopup accountConflictPrefab = null){
		_controller = controller;
		_onLoginFinished = loginFinishedEvent;
		_accountConflictPopupPrefab = accountConflictPrefab != null ? accountConflictPrefab : PrefabBankManagement.Instance.accountConflictPopup;
	}

	/// <summary>
	/// Works as a toggle: with no valid session it subscribes and starts login; otherwise it logs
	/// out, and the callback is not invoked.
	/// </summary>
	public void Login(){
		if (!FBManager.IsSessionValid) {
			FBManager.Instance.EventGetFacebookInfo += GetFacebookInfo;
			FBManager.Instance.Login();
			
		} else {
			FBManager.Instance.Logout();
		}
	}
	
	public void Logout() {
		FBManager.Instance.Logout();
	}

	private void GetFacebookInfo(string error) {		
		// Removing the handler first makes each subscription fire only once.
		FBManager.Instance.EventGetFacebookInfo -= GetFacebookInfo;
		bool success = false;

		if (string.IsNullOrEmpty(error)) {
			success = true;
		} else {
			// Errors are matched against FailureReason names as strings. An error that matches
			// none shows nothing, but still logs out and reports false.
			if(error.Equals(FBManager.FailureReason.FacebookIdAlreadyUsed.ToString())){
				
				_controller.StartCoroutine(ShowAccountConflictPopup());
				
			} else if(error.Equals(FBManager.FailureReason.PlayerAccountUsingOtherFacebookId.ToString())){
				
				FeedbackLabelUtil.ShowErrorFeedback("Player account already using another Facebook account.", _controller.transform.parent.position 
				                                    + Vector3.back, 1.2f);
				
			} else if(error.Equals(FBManager.FailureReason.LoginError.ToString())){				
				// This alert is skipped while CentralCache reports it is desynchronized.
				if(!CentralCache.IsDesynchronized()){
					AlertDialogManager.Instance.OpenAlert1("Facebook Login", 
					                                       "Error connecting to Facebook. Please try again later.", 
					                                       "Ok");
				}
			}
			
			FBManager.Instance.Logout();
		}
		
		// Example: a FacebookIdAlreadyUsed error reports false at once, even though the conflict
		// popup is still on its way.
		if(_onLoginFinished != null) _onLoginFinished(success);
	}
	
	
	
	private IEnumerator ShowAccountConflictPopup(){
		DebugLogger.Log("[ACCOUNT_FACEBOOK] Facebook already used on another account. Presenting account selection.");
		
		//1)Retrieve details of the account in the server
		var facebookDetailsRequest = new FacebookDetailsRequest(FBManager.FacebookPlayerId);
		RequestQueue.Instance.Add(facebookDetailsRequest);
		yield return _controller.StartCoroutine(facebookDetailsRequest.WaitForCompletion());
		
		//2)Retrieve response
		_fbDetailsResponse = facebookDetailsRequest.Response;
		// A missing response ends the coroutine with no popup and no later callback.
		if (_fbDetailsResponse == null) {
			DebugLogger.Log("[ACCOUNT_FACEBOOK] Facebook details request returned no response.");
			yield break;
		}

		// The Facebook details are copied field by field into the Game Center details type,
		// because the popup's Show takes that type.
		GameCenterDetailsRequest.ResponseGCDetails remoteAccDetails = new GameCenterDetailsRequest.ResponseGCDetails();
		remoteAccDetails._id = _fbDetailsResponse._id;
		remoteAccDetails.username = _fbDetailsResponse.username;
		remoteAccDetails.playServicesUsername = _fbDetailsResponse.playServicesUsername;
		remoteAccDetails.honor = _fbDetailsResponse.honor;
		remoteAccDetails.playerLevel = _fbDetailsResponse.playerLevel;
		remoteAccDetails.bankBalances = new GameCenterDetailsRequest.BankBalance();
		remoteAccDetails.bankBalances.gold = _fbDetailsResponse.bankBalances.gold;
		remoteAccDetails.bankBalances.silver = _fbDetailsResponse.bankBalances.silver;
		remoteAccDetails.bankBalances.stone = _fbDetailsResponse.bankBalances.stone;
		
		
		//3)Create accountconflictpopup
		_accountConflictPopup = GameObject.Instantiate(_accountConflictPopupPrefab) as AccountConflictPopup;
		
		//4)initialize accountconflictpopup
		_accountConflictPopup.gameObject.SetActiveRecursively(false);
		_accountConflictPopup.Show(remoteAccDetails, CentralCache.AccConflictType.Conflict);
		
		//5)register callbacks
		_accountConflictPopup.EventConflictSolved = ConflictSolved;
		_accountConflictPopup.EventChangeAcc = OnChangeAcc;
	}

	
	private void ConflictSolved(){
		DebugLogger.Log("[ACCOUNT_FACEBOOK] Local account selected. Nothing to do.");
		//Local account was selected and nothing needs to be done. Just destroy popup.
		GameObject.Destroy(_accountConflictPopup.gameObject);
	}
	
	private void OnChangeAcc(string newId){
		DebugLogger.Log("[ACCOUNT_FACEBOOK] Remote account selected.");
		
		_controller.StartCoroutine(MigrateAndLogin());
	}
	
	private IEnumerator MigrateAndLogin(){

		//Migration
		string serviceUsername = null;
		serviceUsername = _fbDetailsResponse.playServicesUsername;

		// Migration runs only when a local Game Center/Play Services alias exists and the remote
		// account has no Play Services username; otherwise control goes straight to the login
		// step.
		if(!string.IsNullOrEmpty(GCManager.Instance.LocalPlayerAlias) && string.IsNullOrEmpty(serviceUsername)){
			//the game center account was used at least once to play a game, so it's valid for migration.
			//proceed to transfer or merge the identities.
			DebugLogger.Log("[ACCOUNT_FACEBOOK] Migrating Game Center/Play Services account");
			var request = new MigrateGameCenterRequest(_fbDetailsResponse._id);
			RequestQueue.Instance.Add(request);
			yield return _controller.StartCoroutine(request.WaitForCompletion());
		}
		
		//Login
		ValteRixPlayerPrefs.Wipe();
		PlayerId.CoreUserId = _fbDetailsResponse._id;
		GameManager.Instance.ScheduleAppRestart();
	}
	
}
