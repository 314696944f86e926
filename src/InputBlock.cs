using UnityEngine;

/// <summary>
/// No behaviour of its own. Its presence on an object is all it contributes.
/// </summary>
public class InputBlock : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
