/*
 * Panel that only toggles its whole object's visibility.
 */
using UnityEngine;

public class PerksInfo : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActiveRecursively(true);
	}
	
	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}
}
