/*
 * Applies a full-screen distortion that also remaps colors through a ramp. Awake builds a child
 * camera that draws layer 29 into a buffer, and OnRenderImage passes that buffer, the scale and
 * the current ramp to the material. CreateInterpoledTexture can replace the ramp with a blended
 * one.
 */
using UnityEngine;

public class DistortionAndColorCorrectionEffect : ImageEffectBase
{
	private RenderTexture _accumulationBuffer;
	private DistortionCamera _distortionCamera;
	private Texture _finalTexture;
	
	public float _distortionScale = 0.1f;
	public Texture _textureRamp;
	public Texture _textureInterpolationBase;
	
	private void Awake()
	{
		// Sized from the screen at Awake, so later resolution changes are not followed.
		_accumulationBuffer = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
	
		//create a child object that has a temporary camera
		GameObject cameraObject = new GameObject("DistortionCamera");
		_distortionCamera = cameraObject.AddComponent<DistortionCamera>();
		_distortionCamera.target = _accumulationBuffer;
		Hierarchy.ParentToAndResetLocals(cameraObject.transform, transform);

		// The shader gets the plain ramp until CreateInterpoledTexture produces a blend.
		_finalTexture = _textureRamp;
	}
	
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
		material.SetTexture("_RampTex", _finalTexture);
		Graphics.Blit(source, destination, material);
	}
	
	public void CreateInterpoledTexture(float normalizedValue)
	{
		// Clamped to 0..1, so 1.5 is used as 1 and -0.2 as 0.
		float valueClamped = Mathf.Clamp01(normalizedValue);

		if(_textureInterpolationBase != null)
		{
			Texture2D interpolatedTexture = 
				new Texture2D(_textureRamp.width, _textureRamp.height, TextureFormat.RGBA32, false);
			interpolatedTexture.filterMode = FilterMode.Bilinear;
			interpolatedTexture.wrapMode = TextureWrapMode.Clamp;
		
			// Both textures must be readable Texture2D with equal pixel counts, since pixels are
			// paired by index and written into a ramp-sized texture.
			Color[] colorBaseArray = (_textureInterpolationBase as Texture2D).GetPixels();
			Color[] colorFinalArray = (_textureRamp as Texture2D).GetPixels();
			Color[] interpolatedPixels = new Color[colorBaseArray.Length];
		
			int count = 0;
			foreach(Color color in colorBaseArray)
			{
				interpolatedPixels[count] = MathS.ColorLerp(color, colorFinalArray[count], valueClamped);
				count++;
			}
		
			interpolatedTexture.SetPixels(interpolatedPixels);
			interpolatedTexture.Apply();
		
			_finalTexture = interpolatedTexture;
		}
	}
}
