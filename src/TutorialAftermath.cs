/*
 * Marks the End tutorial step as completed in the tutorial cache, then shows a closing dialog; the
 * coroutine finishes only once that dialog is hidden.
 */
using System.Collections;
using UnityEngine;


public static class TutorialAftermath
{
	private const string TITLE = "You've mastered the skills needed to become a true Warlord.";
	private const string TEXT = "Complete your first Quest!";
	
	public static IEnumerator ShowDialogCoroutine(MonoBehaviour mb)
	{
		SendRequest();
		yield return mb.StartCoroutine(PopupUtil.DisplayDialogAndWaitForHide(mb, TITLE, TEXT, TutorialDialog.Side.Left, PortraitFace.GameAssistant));
	}
	
	private static void SendRequest()
	{
		CacheTutorial.SetTutorialCompleted(MainTutorialType.End);
	}
}
