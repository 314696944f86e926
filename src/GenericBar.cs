/*
 * Shows a fill level by resizing the front sprite to a fraction of a stored full width. Awake
 * calls Init, which takes the size from the back sprite or, without one, from the front sprite.
 * The other Init overload takes an explicit size. Both reset the cached value so that
 * SetPercentage(1) is always applied.
 */
using UnityEngine;

public class GenericBar : MonoBehaviour 
{
	public SpriteText statusLabel;
	public SpriteText subStatusLabel;
	public PackedSprite backSprite;
	public PackedSprite frontSprite;
	public PackedSprite frameSprite;
	
	
	protected float barWidth;
	protected float barHeight;
	
	protected float currentPercentageSet;

	protected virtual void Awake ()
	{
		Init ();
	}

	public void Init ()
	{
		// -1 differs from the 1 passed just below, so that first call always resizes.
		currentPercentageSet = -1;
		if (backSprite != null)
		{
			barWidth = backSprite.width;
			barHeight = backSprite.height;
		}
		else
		{
		    barWidth = frontSprite.width;
			barHeight = frontSprite.height;
		}
		SetPercentage (1);
	}
	
	public void Init (float barWidth, float barHeight)
	{
		this.barWidth = barWidth;
		this.barHeight = barHeight;
		currentPercentageSet = -1;
		SetPercentage (1);
	}
	
	public void SetColor (Color barColor)
	{
		frontSprite.SetColor (barColor);
	}
	
	public void SetText ( string text )
	{	
		statusLabel.Text = text;
	}
	
	public void SetSubText ( string text )
	{	
		subStatusLabel.Text = text;
	}

	/// <summary>
	/// Toggles the status label and the three sprites, each only if assigned.
	/// </summary>
	public virtual void SetAllRenderersEnabled (bool enabled)
	{
		if (statusLabel != null)
			statusLabel.renderer.enabled = enabled;
		if (backSprite != null)
			backSprite.renderer.enabled = enabled;
		if (frontSprite != null)
			frontSprite.renderer.enabled = enabled;
		if (frameSprite != null)
			frameSprite.renderer.enabled = enabled;
	}


	public void SetPercentage(float percentage)
	{
		// Skipped when the width is zero or the value equals the last one set. Example: width 200
		// and 0.25 give 50, while 1.5 clamps to the full 200 but is cached as 1.5.
		if (barWidth > 0 && percentage != currentPercentageSet) 
		{
			frontSprite.SetSize (barWidth * Mathf.Clamp01(percentage), barHeight);
			currentPercentageSet = percentage;
		}

	}
}
