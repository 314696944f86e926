/*
 * Deactivates its whole object hierarchy whenever the component becomes enabled.
 */
using UnityEngine;

public class ForceDisabled : MonoBehaviour {

	void OnEnable()
	{
		gameObject.SetActiveRecursively(false);
	}
}
