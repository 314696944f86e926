/*
 * Shows or hides an arrow by toggling its renderer. ShowWithTime hides it after a delay and
 * ShowAfterTime shows it after one; Hide and ShowWithTime stop pending timers first, so a later
 * call cancels an earlier one.
 */
using System.Collections;
using UnityEngine;

public class TutorialArrow : PositionOnHUD
{
	public Renderer _renderer;
	
	public void Hide()
	{
		StopAllCoroutines();
		_renderer.enabled = false;
	}
	
	public void Show()
	{
		_renderer.enabled = true;
	}
	
	public void ShowWithTime(float time)
	{
		Show();
		StopAllCoroutines();
		StartCoroutine(HideWithTime(false, time));
	}

	public void ShowAfterTime(float time)
	{
		Hide();
		StartCoroutine(HideWithTime(true, time));
	}
	
	IEnumerator HideWithTime(bool show, float time)
	{
		yield return new WaitForSeconds(time);
		
		if(show)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}
}
