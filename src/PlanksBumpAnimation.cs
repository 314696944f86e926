/*
 * Makes random planks pulse in scale, each one following _scaleCurve over _animationLenght
 * seconds, with at most _maxPlanksAnimating pulsing at once. A fixed pool of slots is built on the
 * first LateUpdate. Each frame advances busy slots and frees each slot when its curve ends. When
 * the timer runs out, it is reset to a random interval and one free slot is given a random plank.
 * OnEnable restarts the initial delay.
 */
using UnityEngine;


public class PlanksBumpAnimation : MonoBehaviour 
{	
	public GameObject[] _planks;
	public int _maxPlanksAnimating = 10;
	
	public float _timeIntervalMin = 0.1f;
	public float _timeIntervalMax = 0.2f;
	public float _animationLenght = 0.5f;
	public AnimationCurve _scaleCurve = new AnimationCurve(
		new Keyframe(0.00f, 1.00f, 0.0f, 0.0f),
		new Keyframe(0.25f, 1.10f, 0.0f, 0.0f),
		new Keyframe(0.75f, 0.90f, 0.0f, 0.0f),
		new Keyframe(1.00f, 1.00f, 0.0f, 0.0f));
	
	public float _initialDelay = 1.0f;
	
	protected float _planksTimer;
	protected PlankEffectInternalData[] _planksData;
	
	
	void OnEnable()
	{
		_planksTimer = _initialDelay;
	}
	
	void LateUpdate()
	{
		if(_planksData == null)
		{
			_planksData = new PlankEffectInternalData[_maxPlanksAnimating];
			for(int i=0; i<_planksData.Length; i++)
			{
				_planksData[i] = new PlankEffectInternalData();
			}
		}
		
		//Animate planks
		for(int i=0; i<_planksData.Length; i++)
		{
			if(_planksData[i].target != null)
			{
				_planksData[i].time += Time.deltaTime;
				
				float animationValue = _planksData[i].time / _animationLenght;
				// Scale is multiplied from the saved original, so the default curve takes a plank
				// to 110% at a quarter and 90% at three quarters before it returns to its own
				// size.
				_planksData[i].target.localScale = _planksData[i].originalScale * _scaleCurve.Evaluate(animationValue);
				
				if(animationValue >= 1)
				{
					_planksData[i].target = null;
				}
			}
		}
		
		//Add a plank to be animated
		_planksTimer -= Time.deltaTime;
		if(_planksTimer <= 0)
		{
			_planksTimer = Random.Range(_timeIntervalMin, _timeIntervalMax);
			
			for(int i=0; i<_planksData.Length; i++)
			{
				if(_planksData[i].target == null)
				{
					int index = Random.Range(0, _planks.Length);
					
					Transform plankTarget = _planks[index].transform;
					
					bool alreadyBeingAnimated = false;
					for(int j=0; j<_planksData.Length; j++)
					{
						if(_planksData[j].target == plankTarget)
						{
							alreadyBeingAnimated = true;
							break;
						}
					}
					
					// If the random plank is already pulsing, this attempt is dropped and the next
					// try waits for the next interval.
					if(alreadyBeingAnimated == false)
					{
						_planksData[i].target = plankTarget;
						_planksData[i].originalScale = plankTarget.localScale;
						_planksData[i].time = 0;
					}
					
					break;
				}
			}
		}
	}
	
	protected class PlankEffectInternalData
	{
		public float time = 0;
		public Transform target;
		public Vector3 originalScale;
	}
}
