/*
 * Full-screen distortion pass: a child camera draws layer-29 objects into a screen-sized buffer,
 * and OnRenderImage gives that buffer and the scale to the material when blitting the frame.
 */
using UnityEngine;

public class DistortionEffect : ImageEffectBase
{
	private RenderTexture _accumulationBuffer;
	private DistortionCamera _distortionCamera;

	public float _distortionScale = 0.1f;
	
	private void Awake()
	{
		// Uses the screen size at Awake; the child camera renders into it.
		_accumulationBuffer = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
	
		//create a child object that has a temporary camera
		GameObject cameraObject = new GameObject("DistortionCamera");
		_distortionCamera = cameraObject.AddComponent<DistortionCamera>();
		_distortionCamera.target = _accumulationBuffer;
		Hierarchy.ParentToAndResetLocals(cameraObject.transform, transform);
	}
	
	/// <summary>
	/// Keeps the helper camera active only while this effect is enabled, so the buffer is not drawn
	/// while the effect is off.
	/// </summary>
	private void OnEnable()
	{
		if (_distortionCamera != null)
			_distortionCamera.gameObject.SetActiveRecursively(true);
	}
	
	protected void OnDisable()
	{
		base.OnDisable();
		
		if (_distortionCamera != null)
			_distortionCamera.gameObject.SetActiveRecursively(false);
	}
	
	public override void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetTexture("_DistortionTex", _accumulationBuffer);
		material.SetFloat("_DistortionScale", _distortionScale);
		Graphics.Blit(source, destination, material);
	}
}
