using UnityEngine;

/// <summary>
/// On a camera that draws into part of the screen (a hero portrait): keeps that part centred on
/// where _viewportAnchor appears through the reference camera (the main camera when none is set).
/// </summary>
[RequireComponent(typeof(Camera))]
public class ViewportToPosition : MonoBehaviour
{
	public Transform _viewportAnchor;
	public Camera _referenceCamera;

	private void LateUpdate()
	{
		Camera reference = _referenceCamera != null ? _referenceCamera : Camera.main;
		Vector3 center = reference.WorldToViewportPoint(_viewportAnchor.position);
		Rect rect = camera.rect;
		camera.rect = new Rect(center.x - rect.width * 0.5f, center.y - rect.height * 0.5f, rect.width, rect.height);
	}
}
