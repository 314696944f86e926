/*
 * An empty MonoBehaviour with no state or behaviour.
 */
using UnityEngine;

public class GuildHeaderContent : MonoBehaviour {

	void Start () {
	
	}

	void Update () {
	}
}
