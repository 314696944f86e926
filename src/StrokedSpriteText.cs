using UnityEngine;

/// <summary>
/// Does nothing except log a warning with this object as context when it wakes.
/// </summary>
public class StrokedSpriteText : MonoBehaviour {

	public void Awake () {
		Debug.LogWarning("PLEASE, REMOVE THIS COMPONENT!", this);
	}
}
