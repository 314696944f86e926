/*
 * Helper camera that renders only layer 29 into a texture, using the main camera's view.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class DistortionCamera: MonoBehaviour
{
	private Camera _camera;

	public RenderTexture target;
	
	private void Awake()
	{
		_camera = GetComponent<Camera>();
	}

	public void OnPreRender()
	{
		// CopyFrom overwrites every setting, so the overrides below must follow it each frame.
		_camera.CopyFrom(Camera.main);
		_camera.targetTexture = target;
		_camera.cullingMask = 1 << 29;
		_camera.clearFlags = CameraClearFlags.SolidColor;
		_camera.backgroundColor = new Color32(0, 0, 0, 0);
	}
}
