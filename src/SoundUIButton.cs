/*
 * Plays click sounds for a UIButton. Start registers InputHandler on the UIButton of the same
 * GameObject. Each input event then maps to the press clip or the release clip, played through
 * SoundManager at that clip's own volume.
 */
using UnityEngine;

public class SoundUIButton : MonoBehaviour
{
	public AudioClip _soundOnPress;
	public AudioClip _soundOnRelease;
	public bool _useDefaultSounds = true;
	public float _volumePress = 1.0f;
	public float _volumeRelease = 1.0f;

	void Start()
	{
		UIButton butt = gameObject.GetComponent<UIButton>();
		//Set up input handling for this button
		butt.AddInputDelegate(InputHandler);
		// With defaults on, only the release clip is replaced, by the manager's default release
		// sound. The press clip keeps its inspector value.
		if(_useDefaultSounds && SoundManager.Instance != null)
		{
			_soundOnRelease = SoundManager.Instance.UiReleaseSound;
		}
	}
	#region Input Delegates
	/// <summary>
	/// Handles the button's input events
	/// </summary>
	public void InputHandler (ref POINTER_INFO inf)
	{		
		if(SoundManager.Instance == null)
		{
			return; //no soundmanager? do nothing
		}

		if(inf.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			SoundManager.Instance.PlaySoundEffect(_soundOnPress,_volumePress);
		}
		// Sliding the pointer off the button plays the release sound just as a release or a tap
		// does.
		if(inf.evt == POINTER_INFO.INPUT_EVENT.RELEASE
		   || inf.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF
		   || inf.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			SoundManager.Instance.PlaySoundEffect(_soundOnRelease,_volumeRelease);
		}
	}
	#endregion Input Delegates
}
