/*
 * Shows the player's name, level and experience bar, and plays a level-up effect and sound when
 * the level rises. Start waits for CentralCache and first shows the "shown" level and percentage.
 * After three seconds it polls the real values each frame, updates the display and writes them
 * back as the shown values. Init wires the profile button to OnPlayerProfileButtonPressed, which
 * opens the account popup only while input is enabled and no popup is open.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlayerInfoHUD : MonoBehaviour 
{
	public SpriteText nameLabel;
	public SpriteText levelLabel;
	public GenericBar experienceBar;
	public ParticleSystem[] levelUpEffect;
	public AudioClip levelUpSound;
	public UIButton _playerProfileButton;
	
	private Action<bool> EventShowPlayerAccountPopup = null;
	
	private bool _inputEnabled = true;
	
	public void Init(Action<bool> evt)
	{
		this.EventShowPlayerAccountPopup = evt;
		
		if(_playerProfileButton != null)
		{
			_playerProfileButton.scriptWithMethodToInvoke = this;
			_playerProfileButton.methodToInvoke = "OnPlayerProfileButtonPressed";
		}
	}
	
	IEnumerator Start()
	{
		while (!CentralCache.HasLoaded()) yield return null;
		
		nameLabel.Text = CacheTeamInfo.GetPlayerName();
		
		int playerLevel = CacheTeamInfo.GetShownPlayerLevel();
		float playerLevelPercentage = CacheTeamInfo.GetShownPlayerLevelPercentage();
		
		levelLabel.Text = playerLevel.ToString();
		experienceBar.SetPercentage(playerLevelPercentage);
		
		// The delay keeps the earlier shown values on screen before any catch-up; if the level
		// changed in the meantime, the effects play on the first poll.
		yield return new WaitForSeconds(3);
		
		while (true) 
		{
			if (playerLevel != CacheTeamInfo.GetPlayerLevel()) 
			{
				playerLevel = CacheTeamInfo.GetPlayerLevel();
				levelLabel.Text = playerLevel.ToString();
				foreach (ParticleSystem particles in levelUpEffect) particles.Play();
				SoundManager.Instance.PlaySoundEffect(levelUpSound, false);
				CacheTeamInfo.SetShownPlayerLevel(playerLevel);
			}
			
			if (playerLevelPercentage != CacheTeamInfo.GetPlayerLevelPercentage()) 
			{
				playerLevelPercentage = CacheTeamInfo.GetPlayerLevelPercentage();
				experienceBar.SetPercentage(playerLevelPercentage);
				CacheTeamInfo.SetShownPlayerLevelPercentage(playerLevelPercentage);
			}
			
			yield return null;
		}
	}
	
	public void EnableInput()
	{
		_inputEnabled = true;
	}

	public void DisableInput()
	{
		_inputEnabled = false;
	}
	
	void Update()
	{
		// The name is refreshed only while the team info cache is not dirty.
		if(CacheTeamInfo.IsDirty == false)
		{
			nameLabel.Text = CacheTeamInfo.GetPlayerName();
		}
	}
	
	public void OnPlayerProfileButtonPressed()
	{
		if((EventShowPlayerAccountPopup != null) 
		&& (_inputEnabled == true)
		&& (PopupManager.Instance.IsAnyPopupOpen() == false))
		{
			EventShowPlayerAccountPopup(false);
		}
	}
}
