/*
 * Fills one account panel from a details object, or with starting values when given null, which
 * stands for a game not yet created. Init sets the new-player flag first, because GameCenterSetup
 * reads it to choose the progress text alongside the linked name and icon. A tap on the choose
 * button is forwarded to EventOnChoosePressed.
 */
using UnityEngine;

public class AccountContent : MonoBehaviour
{
	
	//Game center icon index constant begin
	private const int GAME_CENTER_DISABLED_INDEX = 2; 
	/// <summary>
	/// These index into _gameCenterIcon; ShowGameCenterIcon enables only the renderer at the given
	/// index, so with fewer than four entries no enabled icon is shown.
	/// </summary>
	private const int GAME_CENTER_ENABLED_INDEX = 3;
	//Game center icon index constant end

	public SpriteText _playerName;
	public SpriteText _playerLevel;
	public SpriteText _honor;
	public SpriteText _gold;
	public SpriteText _silver;
	public SpriteText _stone;
	
	public SpriteText _gameCenterName;
	public SpriteText _progressDesc;
	
	public PackedSprite[] _gameCenterIcon;
	
	public UIButton	_choosebutton;

	public string _unlinkedPlayer;
	public string _newPlayer;
	public string _gameProgressUnavailable;
	public string _gameProgressAvailableLinked;
	public string _gameProgressAvailableUnlinked;

	private bool _isNewPlayer;

	public System.Action EventOnChoosePressed;

	public void Awake()
	{
	}

	public void Init(GameCenterDetailsRequest.ResponseGCDetails accountDetails)
	{
		if (accountDetails == null) {
			// Null details get fixed starting values: level 1 and zero honor and currencies.
			_isNewPlayer = true;
			_playerName.text = _newPlayer;
			_playerLevel.text = "1";
			_honor.text = "0";
			_gold.text = "0";
			_silver.text = "0";
			_stone.text = "0";
			// A new game has no service name of its own, so the local player's alias is shown
			// instead.
			GameCenterSetup(GCManager.Instance.LocalPlayerAlias);	//get current player's game center name when create new game
		}else {
			_isNewPlayer = false;
			
			_playerName.text = accountDetails.username;
			_playerLevel.text = accountDetails.playerLevel.level.ToString();
			// Large values are shortened by NumberUtil rather than printed in full.
			_honor.text = NumberUtil.NumberToApproximateString(accountDetails.honor);
			_gold.text = NumberUtil.NumberToApproximateString(accountDetails.bankBalances.gold);
			_silver.text = NumberUtil.NumberToApproximateString(accountDetails.bankBalances.silver);
			_stone.text = NumberUtil.NumberToApproximateString(accountDetails.bankBalances.stone);
			
			GameCenterSetup(accountDetails.ServiceUsername);
		}

		_choosebutton.AddInputDelegate(OnChoosePressed);	
	}

	private void GameCenterSetup(string gameCenterUsername)
	{
		// Linked with existing progress shows the linked text; linked but new shows the unlinked
		// text; no service name shows the unavailable text.
		if(string.IsNullOrEmpty(gameCenterUsername) == false){	//the account is already connected to Game center
			_gameCenterName.text = gameCenterUsername;
			ShowGameCenterIcon(GAME_CENTER_ENABLED_INDEX);
			if (_isNewPlayer == false){
				_progressDesc.text = _gameProgressAvailableLinked;				
			} else {
				_progressDesc.text = _gameProgressAvailableUnlinked;
			}
		} else {	//the account doesn't connect to Game center
			_gameCenterName.text = _unlinkedPlayer;
			ShowGameCenterIcon(GAME_CENTER_DISABLED_INDEX);
			_progressDesc.text = _gameProgressUnavailable;
		}
	}

	private void ShowGameCenterIcon(int iconIndexToEnable)
	{
		// Every icon but the chosen one is hidden, so exactly one shows when the index is in
		// range.
		for (int i = 0; i < _gameCenterIcon.Length; ++i) {
			if (i == iconIndexToEnable){
				_gameCenterIcon[i].renderer.enabled = true;
			} else {
				_gameCenterIcon[i].renderer.enabled = false;
			}
		}
	}

	public void OnChoosePressed(ref POINTER_INFO inf)
	{
		// Only taps raise the event; other pointer events on the button are ignored.
		if(inf.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if(EventOnChoosePressed != null)
				EventOnChoosePressed();
		}

	}
}
