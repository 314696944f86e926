/*
 * Sets the attached camera's orthographic size once in Awake. It uses tabletSize when
 * ResizeByRatio reports a tablet and phoneSize otherwise.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraSizeSelector : MonoBehaviour
{
	public float tabletSize;
	public float phoneSize;

	private void Awake()
	{
		if (ResizeByRatio.IsTablet)
		{
			camera.orthographicSize = tabletSize;
		}
		else
		{
			camera.orthographicSize = phoneSize;
		}
	}
}
