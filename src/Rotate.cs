using UnityEngine;

/// <summary>
/// Spins the object about its z axis by speed degrees each physics step; at a 0.02 s step, 2 gives
/// 100 degrees per second.
/// </summary>
public class Rotate : MonoBehaviour {
	public float speed = 2.0f;

    private void FixedUpdate() {
        transform.Rotate(0f, 0f, -speed);
    }
}
