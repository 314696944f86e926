/*
 * An empty MonoBehaviour with no state or behaviour.
 */
using UnityEngine;

public class PlayerContent : MonoBehaviour {

	void Start () {
	}

	void Update () {
	}
}
