/*
 * Leave-guild confirmation. OK and Cancel report true or false to EventConfirmationClicked, and do
 * nothing when it has no subscriber.
 */
using System;
using UnityEngine;

public class LeaveGuildPopup : MonoBehaviour
{
	public GameObject _blackFrame;

	public Action<bool> EventConfirmationClicked;

	private void OnOKClicked()
	{
		if (EventConfirmationClicked != null)
		{
			EventConfirmationClicked(true);
		}
	}
	
	private void OnCancelClicked()
	{
		if (EventConfirmationClicked != null)
		{
			EventConfirmationClicked(false);
		}
	}
}
