/*
 * Follows the main camera each frame. Around the mode's ParallaxOffset, x moves factor times as
 * far as the camera: factor 0.5, offset 10 and camera x 30 give 20. The y value is the camera's y
 * times factorY.
 */
using UnityEngine;

public class ParallaxBackground : MonoBehaviour 
{
	public float factor;
	public float factorY = 1.0f;
	
	private Transform _cameraPos;
	
	void Start() 
	{
		_cameraPos = Camera.main.transform;
	}
	
	void Update()
	{
		Vector3 p = _cameraPos.position;
		
		float parallaxOffset = LevelManager.GetInstance().modeController.ParallaxOffset;
		
		float x = p.x - parallaxOffset;
		
		transform.position = new Vector3(x * factor + parallaxOffset, p.y * factorY, transform.position.z);			
	}
}
