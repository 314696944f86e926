/*
 * Lets the player choose between the account on this device and a remote account, then reports the
 * choice through its three public callbacks. Show builds the local details from cached values and
 * passes both details to two AccountContent panels, whose choose callbacks Awake wires. Choosing
 * local hides the popup and raises EventConflictSolved. Choosing remote goes through
 * SolveConflict, after a warning confirmation when the current account has no Play Services id.
 * Hide clears the stored details and conflict type, so SolveConflict depends on Show having run
 * since the last Hide.
 */
using UnityEngine;

public class AccountConflictPopup : MonoBehaviour
{
	public AccountContent	_localAccount;
	public AccountContent	_remoteAccount;
	public AccountConflictWarningPopup _warningPopup;

	public System.Action EventConflictSolved;
	public System.Action EventNewGame;
	public System.Action<string> EventChangeAcc;

	private GameCenterDetailsRequest.ResponseGCDetails _accLocal;
	private GameCenterDetailsRequest.ResponseGCDetails _accRemote;
	private CentralCache.AccConflictType _accConflict;

	public void Awake()
	{
		// Plain assignment replaces any handler already on the panels rather than adding to it.
		_localAccount.EventOnChoosePressed = OnChooseLocalAccount;
		_remoteAccount.EventOnChoosePressed = OnChooseRemoteAccount;
		_warningPopup.EventOnYesPressed = OnChooseWarningYes;
	}

	public void Show(GameCenterDetailsRequest.ResponseGCDetails accRemote, CentralCache.AccConflictType accConflict)
	{
		gameObject.SetActiveRecursively (true);
		_warningPopup.gameObject.SetActiveRecursively (false);
		_accConflict = accConflict;
		// The local side is rebuilt from the cache on every Show, so the panel shows current
		// values.
		_accLocal = CreateLocalAccDetails ();
		_accRemote = accRemote;
		_localAccount.Init (_accLocal);
		_remoteAccount.Init (_accRemote);
	}

	private void Hide()
	{
		_accLocal = null;
		_accRemote = null;
		_accConflict = CentralCache.AccConflictType.None;
		gameObject.SetActiveRecursively(false);
	}

	private void OnChooseLocalAccount()
	{
		// Log analytic event...
		AnalyticsManager.Instance.Logger.LogAccountConflict("LocalAccount");

		Hide ();
		if(EventConflictSolved != null)
			EventConflictSolved();
	}

	private void OnChooseRemoteAccount()
	{
		string currGPSId = null;
		currGPSId = CacheTeamInfo.GetPlayServicesId();
		// Null and empty ids both take the warning path; the warning's Yes handler then calls
		// SolveConflict.
		if (string.IsNullOrEmpty(currGPSId) == true){  //Don't have GPS account for current account, need to show warning message.
			_warningPopup.Show(CacheTeamInfo.GetPlayerName(),GCManager.Instance.LocalPlayerAlias);
		}else {
			SolveConflict();			
		}
	}

	private void SolveConflict()
	{
		// The cache is marked dirty for every conflict type; with None, no event is raised but the
		// popup still hides.
		CentralCache.SetDirty ();
		if (_accConflict == CentralCache.AccConflictType.Conflict){
			AnalyticsManager.Instance.Logger.LogAccountConflict("RemoteAccount");
			if(EventChangeAcc != null)
				EventChangeAcc(_accRemote._id);
		} else if (_accConflict == CentralCache.AccConflictType.Newgame){	//new created account
			AnalyticsManager.Instance.Logger.LogAccountConflict("NewAccount");
			if(EventNewGame != null)
			{
				// newUser is set only when a listener for EventNewGame exists.
				CentralCache.newUser = true;
				EventNewGame();
			}
		}
		Hide ();
	}

	private void OnChooseWarningYes()
	{
		SolveConflict();
	}

	private GameCenterDetailsRequest.ResponseGCDetails CreateLocalAccDetails()
	{
		GameCenterDetailsRequest.ResponseGCDetails acc = new GameCenterDetailsRequest.ResponseGCDetails();

		acc.playerLevel = new SchemaPlayer.PlayerLevel ();
		acc.bankBalances = new GameCenterDetailsRequest.BankBalance();

		acc._id = PlayerId.CoreUserId;
		acc.username = CacheTeamInfo.GetPlayerName ();
		acc.ServiceUsername = CacheTeamInfo.GetPlayServicesName();
		acc.playerLevel.level = CacheTeamInfo.GetPlayerLevel();
		acc.bankBalances.gold = CacheTeamInfo.GetBankBalance(Currency.Gold);
		acc.bankBalances.silver = CacheTeamInfo.GetBankBalance(Currency.Silver);
		acc.bankBalances.stone = CacheTeamInfo.GetBankBalance(Currency.Stone);
		acc.honor = CachePVP.GetPlayerHonor ();

		return acc;
	}
}
