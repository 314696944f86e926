/*
 * Deactivates its GameObject and all of its children as soon as it awakes.
 */
using UnityEngine;

public class DisableOnAwake : MonoBehaviour {

	private void Awake () 
	{
		this.gameObject.SetActiveRecursively(false);
	}
}
