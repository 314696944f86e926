using UnityEngine;

/// <summary>
/// Time left on a castle's peace treaty, as text and as the share of the treaty still to run.
/// </summary>
public class PeaceTreatyLabel : MonoBehaviour
{
	public SpriteText _timeLabel;
	public GenericBar _timeBar;

	public void SetValues(int remainingSeconds, int lengthSeconds)
	{
		_timeLabel.Text = TimeUtil.SecondsToString(remainingSeconds);
		_timeBar.SetPercentage((float)remainingSeconds / lengthSeconds);
	}
}
