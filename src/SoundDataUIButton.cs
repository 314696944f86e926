using UnityEngine;

/// <summary>
/// Plays SoundData assets on press and on release or tap of the UIButton on the same object.
/// </summary>
public class SoundDataUIButton : MonoBehaviour
{
	public SoundData _soundOnPress;
	public SoundData _soundOnRelease;

	void Start()
	{
		// Requires a UIButton on this GameObject; without one the next call throws.
		UIButton butt = gameObject.GetComponent<UIButton>();
		//Set up input handling for this button
		butt.AddInputDelegate(InputHandler);
	}
	#region Input Delegates
	/// <summary>
	/// Handles the button's input events
	/// </summary>
	public void InputHandler (ref POINTER_INFO inf)
	{				
		if(inf.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			SoundManager.Instance.PlaySoundEffect(_soundOnPress);
		}
		if(inf.evt == POINTER_INFO.INPUT_EVENT.RELEASE
					|| inf.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			SoundManager.Instance.PlaySoundEffect(_soundOnRelease);
		}
	}
	#endregion Input Delegates
}
