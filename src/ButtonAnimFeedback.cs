/*
 * Plays a press clip and a release clip on a UIButton's object in response to its input events,
 * adding an Animation component if none exists. Start records the original scale, and OnEnable
 * stops any clip and restores that scale, so a button disabled mid-animation comes back at rest.
 */
using UnityEngine;

public class ButtonAnimFeedback : MonoBehaviour
{
	public AnimationClip _pressAnimation;
	public AnimationClip _releaseAnimation;
	
	private UIButton _uiButton;
	private Vector3 _localScale;
	
	void Start() 
	{
		_localScale = this.gameObject.transform.localScale;
		_uiButton = this.gameObject.GetComponent<UIButton> ();
		_uiButton.AddInputDelegate (InputHandler);
		
		if ( this.gameObject.animation == null )
		{
			this.gameObject.AddComponent<Animation>();
		}			
		
		// Clips are registered under their own names, which InputHandler and Bump use to play
		// them.
		this.gameObject.animation.AddClip(_pressAnimation, _pressAnimation.name); 
		this.gameObject.animation.AddClip(_releaseAnimation, _releaseAnimation.name); 
	}
	
	private void InputHandler (ref POINTER_INFO inf)
	{				
		if (inf.evt == POINTER_INFO.INPUT_EVENT.PRESS)
			this.gameObject.animation.Play(_pressAnimation.name); 
		// Tap, release and release-off all play the release clip.
		if (inf.evt == POINTER_INFO.INPUT_EVENT.TAP || inf.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF || inf.evt == POINTER_INFO.INPUT_EVENT.RELEASE)	
			this.gameObject.animation.Play(_releaseAnimation.name); ;
	}
	
	public void OnEnable()
	{
		// _uiButton is still null on the first enable before Start, so that call does nothing.
		if (this.gameObject.animation != null && _uiButton != null)
		{
			this.gameObject.animation.Stop();
			this.gameObject.transform.localScale = _localScale;
		}
	}
	
	public void Bump()
	{
			this.gameObject.animation.Play(_releaseAnimation.name); ;			
	}
}
