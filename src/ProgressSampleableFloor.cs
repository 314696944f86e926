/*
 * Slides the object up into its Awake-time local position as progress grows. At progress 0.5 with
 * height 0.37 it sits 0.185 below that position and 0.05 forward. SampleAtEnd restores the exact
 * position.
 */
using UnityEngine;

public class ProgressSampleableFloor : ProgressSampleable 
{
	public float _height = 0.37f;
	
	private Vector3 _finalPosition;
	
	void Awake()
	{
		_finalPosition = transform.localPosition;
	}
	
	public override void SampleAtProgress( float progress )
	{
		Vector3 position = _finalPosition + 
			(progress-1) * _height * Vector3.up +
			0.05f * Vector3.forward;
		
		transform.localPosition = position; 
	}
	
	public override void SampleAtEnd()
	{
		transform.localPosition = _finalPosition; 
	}
}
