/*
 * Reveals the main sprite from the bottom as progress grows and keeps the attachments hidden.
 * SampleAtEnd shows the attachments and restarts their animation by toggling it off and on.
 */
using UnityEngine;

public class ProgressSampleablePartialShow : ProgressSampleable 
{
	public GameObject[] _attachments; //only shown at the end
	public SpriteRoot _mainSprite;
	public float _mainSpriteTruncate = (1.0f - 0.05f); //0.95f
	protected float _mainSpriteOriginalHeight;
	
	void Start()
	{
		_mainSpriteOriginalHeight = _mainSprite.height;
	}
	
	public override void SampleAtProgress( float progress )
	{
		// With truncate 0.95 and progress 0.4, the sprite is shifted down by 0.57 of its original
		// height and TruncateBottom gets 0.38.
		_mainSprite.SetOffset(new Vector3(0, -_mainSpriteTruncate*(1-progress)*_mainSpriteOriginalHeight, 0));
		_mainSprite.TruncateBottom(_mainSpriteTruncate*progress);
		Hierarchy.EnsureGameObjectsActivity(_attachments, false); 
	}
	
	public override void SampleAtEnd()
	{
		_mainSprite.SetOffset(Vector3.zero);
		_mainSprite.TruncateBottom(1);
		Hierarchy.EnsureGameObjectsActivity(_attachments, true); 
		
		foreach(GameObject go in _attachments)
		{
			if(go != null && go.animation)
			{
				go.animation.enabled = false;
				go.animation.enabled = true;
			}
		}
	}
}
