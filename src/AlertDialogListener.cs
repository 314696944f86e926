/*
 * Handles alert button callbacks by branching on this object's name and on whether the message is
 * Post or Logout.
 */
using UnityEngine;

public class AlertDialogListener : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void AlertBtnClicked(string message)
	{
		if (base.name == "FacebookListener")
		{
			if (message == "Post")
			{
			}
			else if (message == "Logout")
			{
			}
		}
		else if (base.name == "TwitterListener" && message != "Post" && message != "Logout")
		{
		}
	}
}
