/*
 * Turns taps on this board object into navigation to the world map. LateUpdate claims a tap inside
 * the allowed horizontal screen band, and GoToWorldMap then either raises the registered
 * activation listeners or asks the home-castle mode controller to open the map, optionally focused
 * on a mission. Outside home-castle mode it acts only after EnableActivation. For a ghost team it
 * starts the dead-team mini tutorial instead.
 */
using UnityEngine;
using System;
using System.Collections;

public class WorldMapBoard : MonoBehaviour 
{
	private event System.Action EventActivate;
	private bool _activationEnabled = false;
	private TouchInfo buttonTouch;
	private bool _ghostTeamFeedbackRunning = false;

	void LateUpdate() 
	{
		// While any popup is open, touches on the board are not handled at all.
		if( PopupManager.Instance.IsAnyPopupOpen() )
		{
			return;
		}
	
		TouchInfo info = InputInfo.Instance.TouchForObject(Camera.main, gameObject);
		if (info != null)
		{
			// Because this runs in LateUpdate, taps already claimed in Update by other handlers,
			// such as the hurry buttons, are skipped here.
			if (!info.buttonActing && info.evt == POINTER_INFO.INPUT_EVENT.TAP && IsTouchingRange(info))
			{
				buttonTouch = info;
				info.buttonActing = true;
			}

			if (buttonTouch != null && buttonTouch.IsTapEvent)
			{
				buttonTouch = null;

				GoToWorldMap(null);
			}
		}
		else if (buttonTouch != null)
		{
			if (buttonTouch.IsTapEvent)
			{
				 GoToWorldMap(null);
			}
			buttonTouch = null;
		}
	}
	
	private bool IsTouchingRange( TouchInfo info )
	{
		Vector2 inputLimits = LevelManager.GetInstance().team._homeCastleInputLimits;
		// The limits are fractions of the screen width: with x = 0.2 and y = 0.8 on a 1000-pixel
		// screen, only touches strictly between 200 and 800 count.
		return info.touchPosition.x > Screen.width * inputLimits.x && info.touchPosition.x < Screen.width * inputLimits.y;
	}
	
	private void GoToWorldMap(Mission mission)
	{
		if( LevelManager.GetInstance().modeDescriptor.mode == IngameMode.HomeCastle || _activationEnabled )
		{
			if( CacheTeamInfo.IsGhost() == false )
			{
				IngameModeHomeCastleGeneric modeController = LevelManager.GetInstance().modeController as IngameModeHomeCastleGeneric;
				// When any listener is registered, it replaces the default navigation and the
				// mission argument is not used.
				if( EventActivate != null )
				{
					EventActivate();	
				}
				else if (mission == null)
				{
					modeController.OnGotoWorldMap();
				}
				else
				{
					modeController.OnGotoWorldMapWithFocusOn(mission);	
				}
			}
			else if( _ghostTeamFeedbackRunning == false )
			{
				// The running flag keeps a second feedback coroutine from starting while one is
				// already in progress.
				StartCoroutine( GhostTeamFeedback() );
			}
		}
	}

	public void OnGotoWorldMapWithFocusOn(Mission mission)
	{
		GoToWorldMap(mission);
	}

	public void EnableActivation() { _activationEnabled = true; }
	public void DisableActivation() { _activationEnabled = false; }
	
	public void RegisterActivateListener(System.Action callback)
	{
		EventActivate += callback;
	}
	
	public void RemoveActivateListener(System.Action callback)
	{
		EventActivate -= callback;
	}

	#region ghost handling

	private IEnumerator GhostTeamFeedback()
	{
		_ghostTeamFeedbackRunning = true;

		// mini tut
		IngameModeHomeCastle imhc = LevelManager.GetInstance().modeController as IngameModeHomeCastle;
		
		// The coroutine waits one frame before enabling the tutorial, then clears the running
		// flag.
		yield return null;
		
		if( imhc != null )
		{
			imhc.EnableDeadTeamMiniTutorial();
		}

		_ghostTeamFeedbackRunning = false;
	}

	#endregion
}
