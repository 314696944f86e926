using UnityEngine;

/// <summary>
/// The tutorial's pointing hand. After the set delay it moves from StartingPosition to EndingPosition,
/// pauses and starts over; with a single position it taps in place. Both positions follow their
/// targets (see PositionOnHUD.Setup).
/// </summary>
public class TutorialDrag : MonoBehaviour
{
	public PositionOnHUD StartingPosition;
	public PositionOnHUD EndingPosition;
	public Transform _hand;
	public float _dragTime = 1f;
	public float _pauseTime = 0.5f;

	private float _delay;
	private float _timer;
	private bool _visible = true;

	public void SetupAsSinglePosition(Transform target, Vector2 offset, float angle = 0f, bool updatePosition = true, bool isTargetInWorld = false)
	{
		StartingPosition.Setup(target, offset, angle, updatePosition, isTargetInWorld);
		EndingPosition.Setup(target, offset, angle, updatePosition, isTargetInWorld);
	}

	/// <summary>
	/// Seconds before the hand first appears.
	/// </summary>
	public void SetupDelay(float delay)
	{
		_delay = delay;
		Restart();
	}

	public void Restart()
	{
		_timer = 0f;
		SetRenderersEnabled(false);
	}

	public void Show()
	{
		_visible = true;
	}

	public void Hide()
	{
		_visible = false;
		SetRenderersEnabled(false);
	}

	private void Update()
	{
		if (!_visible)
		{
			return;
		}
		_timer += Time.deltaTime;
		if (_timer < _delay)
		{
			return;
		}
		SetRenderersEnabled(true);
		float t = Mathf.Clamp01(((_timer - _delay) % (_dragTime + _pauseTime)) / _dragTime);
		Vector3 from = StartingPosition.transform.position;
		Vector3 to = EndingPosition.transform.position;
		_hand.position = Vector3Util.LerpXY(from, to, t, _hand.position.z);
		_hand.rotation = StartingPosition.transform.rotation;
	}

	private void SetRenderersEnabled(bool enabled)
	{
		foreach (Renderer renderer in _hand.GetComponentsInChildren<Renderer>())
		{
			renderer.enabled = enabled;
		}
	}
}
