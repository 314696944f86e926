/*
 * Moves this object each frame to the main camera's x and y, keeping its own depth.
 */
using UnityEngine;

public class StillBackground : MonoBehaviour
{
	private void Awake()
	{
	
	}

   	private void Update()
   	{
		Vector3 vCamPos = Camera.main.transform.position;
		transform.position = new Vector3(vCamPos.x, vCamPos.y, transform.position.z);
   	}
}
