/// <summary>
/// A GenericBar over a range: Setup sets the range and shows the bar, SetCurrent fills it and writes a
/// value with its unit in the label ("45s").
/// </summary>
public class ProgressBar : GenericBar
{
	private float _min;
	private float _max = 1f;

	public void Setup(float min, float max)
	{
		_min = min;
		_max = max;
		SetVisible(true);
		SetRatio(0f);
	}

	public void SetCurrent(float current, float labelValue, string unit)
	{
		SetRatio(_max > _min ? (current - _min) / (_max - _min) : 1f);
		if (statusLabel != null)
		{
			SetText(UnityEngine.Mathf.CeilToInt(labelValue) + unit);
		}
	}

	public void SetRatio(float ratio)
	{
		SetPercentage(ratio);
	}

	public void SetVisible(bool visible)
	{
		SetAllRenderersEnabled(visible);
	}
}
