/*
 * Pop-up menu of four member actions. Each button reports a fixed index to EventClickOption: 0
 * check, 1 promote, 2 demote, 3 kick. Show activates it and plays the in-animation. Hide plays the
 * out-animation, and the object is deactivated only once that finishes.
 */
using System;
using UnityEngine;

public class MemberOptions : MonoBehaviour
{
	public UIButton _checkButton;
	public UIButton _promoteButton;
	public UIButton _demoteButton;
	public UIButton _kickButton;

	public InOutAnimation _inOutAnimation;

	public Action<int> EventClickOption;

	public bool IsAnimating
	{
		get
		{
			return _inOutAnimation.IsPlayingAnimation();
		}
	}

	// Use this for initialization
	void Awake ()
    {
		_inOutAnimation.EventOutAnimationFinished = FinishedAnimation;

		_checkButton.scriptWithMethodToInvoke = this;
		_checkButton.methodToInvoke = "Button1Clicked";

		_promoteButton.scriptWithMethodToInvoke = this;
		_promoteButton.methodToInvoke = "Button2Clicked";

		_demoteButton.scriptWithMethodToInvoke = this;
		_demoteButton.methodToInvoke = "Button3Clicked";

		_kickButton.scriptWithMethodToInvoke = this;
		_kickButton.methodToInvoke = "Button4Clicked";

		// Starts hidden, with the in-animation reset to its first frame so the next Show plays
		// from the start.
		HideImmediately();
	}

	public void Show()
	{
		gameObject.SetActiveRecursively(true);
		_inOutAnimation.PlayInAnimation();
	}

	public void Hide()
	{
		_inOutAnimation.PlayOutAnimation();
	}

	public void HideImmediately()
	{
		gameObject.SetActiveRecursively(false);
		_inOutAnimation.SampleInAnimationStart();
	}

	/// <summary>
	/// Exactly one of promote and demote is enabled. Passing false leaves only demote active.
	/// </summary>
	public void CanPromote(bool promote)
	{
		_promoteButton.controlIsEnabled = promote;
		_demoteButton.controlIsEnabled = !promote;
	}

	private void Button1Clicked()
	{
		if (EventClickOption != null)
		{
			EventClickOption(0);
		}
	}

	private void Button2Clicked()
	{
		if (EventClickOption != null)
		{
			EventClickOption(1);
		}
	}

	private void Button3Clicked()
	{
		if (EventClickOption != null)
		{
			EventClickOption(2);
		}
	}

	private void Button4Clicked()
	{
		if (EventClickOption != null)
		{
			EventClickOption(3);
		}
	}

	private void FinishedAnimation()
	{
		gameObject.SetActiveRecursively(false);
	}
}
