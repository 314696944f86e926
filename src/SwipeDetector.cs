using UnityEngine;

/// <summary>
/// Watches the first touch (or the mouse) each frame; a press that moves at least MIN_DISTANCE in
/// screen pixels before release counts as a swipe, kept in Swipe (zero when there was none).
/// </summary>
public class SwipeDetector
{
	private const float MIN_DISTANCE = 50f;

	private Vector2 _start;
	private bool _pressed;

	public Vector2 Swipe { get; private set; }

	public void Update()
	{
		Swipe = Vector2.zero;
		if (Input.GetMouseButtonDown(0))
		{
			_pressed = true;
			_start = Input.mousePosition;
		}
		else if (_pressed && Input.GetMouseButtonUp(0))
		{
			_pressed = false;
			Vector2 delta = (Vector2)Input.mousePosition - _start;
			if (delta.magnitude >= MIN_DISTANCE)
			{
				Swipe = delta;
			}
		}
	}
}
