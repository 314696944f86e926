/*
 * Adds a back fill sprite to the generic bar, sized to a clamped percentage of the bar width.
 */
using UnityEngine;

public class DoubleFillBar : GenericBar 
{
	public PackedSprite _backFill = null;
	
	private float _currentBackPercentageSet = 0f;
	

	protected override void Awake()
	{
		base.Awake();
		// -1 differs from the 1 passed next, so with a positive barWidth the back fill starts at
		// full width.
		_currentBackPercentageSet = -1f;
		SetFillBackPercentage( 1f );
	}
	
	public override void SetAllRenderersEnabled( bool enabled )
	{
		base.SetAllRenderersEnabled( enabled );
		
		if( _backFill != null )
		{
			_backFill.renderer.enabled = enabled;
		}
	}
	
	public void SetFillBackPercentage( float percentage )
	{
		if( barWidth > 0f
			&& percentage != _currentBackPercentageSet )
		{
			_backFill.SetSize( barWidth * Mathf.Clamp01( percentage ), barHeight );
			_currentBackPercentageSet = percentage;
		}	
	}
}
