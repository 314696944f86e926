using UnityEngine;

/// <summary>
/// Recharge time of a boss action: set after the action, counted down by the Refresh step.
/// </summary>
public class RefreshComponent : MonoBehaviour
{
	private float _timeToRefresh;

	public bool Ready
	{
		get
		{
			return _timeToRefresh <= 0f;
		}
	}

	public void SetTimeToRefresh(float seconds)
	{
		_timeToRefresh = seconds;
	}

	public void ConsumeRefresh(float deltaTime)
	{
		_timeToRefresh -= deltaTime;
	}
}
