/*
 * Shows one stat as colored text with optional up and down markers; Refresh stores the marker
 * sign, and each frame the positive marker shows for values above zero and the negative one below.
 */
using UnityEngine;
public class StatDisplay : MonoBehaviour
{
	public SpriteText statValue;
    public GameObject positiveIndicator;
    public GameObject negativeIndicator;

    private int	indicatorStatus;

	private void Awake()
	{
		statValue.Text = string.Empty;
	}

    private void OnEnable()
    {
        Update();
    }

    private void Update()
    {
        if (positiveIndicator != null)
		    positiveIndicator.SetActiveRecursively(indicatorStatus > 0);
        if (negativeIndicator != null)
		    negativeIndicator.SetActiveRecursively(indicatorStatus < 0);
    }
	
	public void Refresh(string statValue,Color color, int indicatorStatus)
	{
		this.statValue.Text = statValue;
		this.statValue.SetColor(color);
		this.indicatorStatus = indicatorStatus;
	}

	/// <summary>
	/// The enum value is cast to int, so its sign picks the marker.
	/// </summary>
	public void Refresh(string statValue, Color color, StatFeedback feedback = StatFeedback.Base)
	{
		Refresh(statValue, color, (int)feedback);
	}
}
