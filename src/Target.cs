/*
 * Logs "Hit" each time Unity reports a collision entering this object's collider.
 */
using UnityEngine;

public class Target : MonoBehaviour {

	void OnCollisionEnter() {
		Debug.Log("Hit");
	}
}
