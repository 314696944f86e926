/*
 * Runs a popup's lifecycle: it registers with PopupManager on Awake and unregisters on destroy.
 * Init plays the in-animation, OK plays the out-animation, and the popup object is destroyed when
 * that animation finishes.
 */
using System;
using UnityEngine;

public class ShowGiftPopup : MonoBehaviour
{
	public UIButton _okButton;
	public InOutAnimation _inOutAnimation;
	
	/// <summary>
	/// Returns the whole seconds from the corrected UTC now until expireTime, clamped at zero. A
	/// time that expired 10 seconds ago gives 0.
	/// </summary>
	private static int RestingTime(DateTime expireTime)
	{
		TimeSpan diff = expireTime - TimeUtil.GetCorrectedUTCNow();
		return Math.Max(0, (int)diff.TotalSeconds);
	}
	
	private void Awake()
	{
		PopupManager.Instance.RegisterPopup(this, false, false);
		_okButton.scriptWithMethodToInvoke = this;
		_okButton.methodToInvoke = "OnClickButton";

		_inOutAnimation.EventOutAnimationFinished = new System.Action(this.OutAnimationFinished);
	}
	
	void OnDestroy()
	{
		PopupManager.UnregisterPopup(this);
	}
	
	public void Init()
	{
		_inOutAnimation.PlayInAnimation(0f);
	}
	
	private void OnClickButton()
	{
		// Disabling the button stops another click from restarting the out-animation.
		_okButton.controlIsEnabled = false;
		_inOutAnimation.PlayOutAnimation(0f);
	}

	private void OutAnimationFinished()
	{
		Destroy(gameObject);
	}
}
