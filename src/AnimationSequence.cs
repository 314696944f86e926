/*
 * Plays the clips in _animations in order on the required Animation component, and repeats each
 * clip a random number of times before it moves to the next one. Play resets the counters, samples
 * the first clip's start pose and starts that clip. Update then polls the current clip's
 * normalizedTime, and once it reaches 0.95 it either replays the clip or advances to the next.
 * After the last clip the sequence either ends or jumps back to _loopSequenceInitialIndex.
 * PlayCurrentClip is the shared step that registers the current clip, sets it up, starts it and
 * counts the play.
 */
using UnityEngine;

/**
 * @class AnimationSequence
 * 
 * This class runs a sequence of animations, with animation loop randomized among the specified range. 
 *  
*/
[RequireComponent(typeof(Animation))]
public class AnimationSequence : MonoBehaviour 
{
	[System.Serializable]
	public class AnimationData
	{
		public AnimationClip _animationClip;
		
		public int _loopMin = 0;
		public int _loopMax = 0;
		
		public string AnimName
		{
			get
			{   
				return _animationClip.name;
			}
		}

		public AnimationClip AnimClip
		{
			get
			{   
				return _animationClip;
			}
		}
		
		public int GetLoopValue()
		{
			// Integer Random.Range excludes the max, so _loopMin 1 and _loopMax 3 yields 1 or 2;
			// equal bounds return that value.
			return Random.Range(_loopMin,_loopMax);
		}
	}
	
	public AnimationData[] _animations;
	public int _loopSequenceInitialIndex;
	public bool _loopSequence;
	
	public bool _playOnAwake = true;
	public bool _playOnEnable = true;

    public float _crossFadeLength = 0.15f;
	
	// Aux
	int _currentAnimIndex = 0;
	/// <summary>
	/// Counts plays of the current clip, the first play included, so a loop max of 2 plays the clip
	/// twice and a max of 0 or 1 plays it once.
	/// </summary>
	int _currentAnimLoopCount = 0;
	int _currentAnimLoopMax = 0;
	bool _sequenceFinished = false;
	
	//--------------------------------------------------
	// MonoBehaviour methods
	//--------------------------------------------------
	void Awake()
	{
		if(_playOnAwake)
		{
			// With both flags on, the first activation runs Play twice, because Unity calls Awake
			// and then OnEnable.
			Play();
		}
	}
	
	void OnEnable()
	{
		if(_playOnEnable)
		{
			Play();
		}
	}
	
	public void Play()
	{	
		Play(_loopSequence,_loopSequenceInitialIndex);
	}
	
	public void Play(bool loopSequence, int loopSequenceInitialIndex)
	{
		_loopSequence = loopSequence;
		_loopSequenceInitialIndex = loopSequenceInitialIndex;
		
		_sequenceFinished = false;
		_currentAnimIndex = 0;
		_currentAnimLoopCount = 0;
		// Index 0 is read directly, so Play needs at least one entry in _animations.
		_currentAnimLoopMax = _animations[0].GetLoopValue();
        
		animation.SampleInAnimationStart(_animations[_currentAnimIndex].AnimClip);
		
		PlayCurrentClip();
	}
	
	void Update()
	{
		if(!_sequenceFinished && gameObject.animation != null 
		   && gameObject.animation[_animations[_currentAnimIndex].AnimName].normalizedTime >= 0.95f)
		{
			// Check loop
			if(_currentAnimLoopCount < _currentAnimLoopMax)
			{
				PlayCurrentClip();
			}
			else
			{
				// Only the clip at the loop start index is stopped; any other finished clip is
				// frozen at speed 0, so its last pose holds while the next clip crossfades in.
				if(_loopSequenceInitialIndex == _currentAnimIndex)
					gameObject.animation.Stop();
				else 
					gameObject.animation[_animations[_currentAnimIndex].AnimName].speed = 0.0f;
				
				_currentAnimIndex++;
				
				if(_currentAnimIndex >= _animations.Length)
				{
					if(!_loopSequence)
					{
						_sequenceFinished = true;
						_currentAnimIndex = 0;
						return;
					}
					else 
					{
						// With looping on, the sequence restarts at this index, so the clips
						// before it play only on the first pass.
						_currentAnimIndex = _loopSequenceInitialIndex;
					}
				}
				
				_currentAnimLoopCount = 0;
				_currentAnimLoopMax = _animations[_currentAnimIndex].GetLoopValue(); 
				
				PlayCurrentClip();
			}
		}
	}
	
	private void PlayCurrentClip()
	{
		if(gameObject.animation[_animations[_currentAnimIndex].AnimName] == null)
			gameObject.animation.AddClip(_animations[_currentAnimIndex].AnimClip, _animations[_currentAnimIndex].AnimName);
		gameObject.animation[_animations[_currentAnimIndex].AnimName].speed = 1.0f;
		// ClampForever holds the state at its end, so normalizedTime stays at or above 0.95 until
		// Update acts, instead of wrapping back to 0.
		gameObject.animation[_animations[_currentAnimIndex].AnimName].wrapMode =  WrapMode.ClampForever;
		// A repeat restarts the clip from its start with Stop and Play; a first play crossfades
		// from the previous clip.
		if(_currentAnimLoopCount>=1)
		{
			gameObject.animation.Stop();
			gameObject.animation.SafePlay(_animations[_currentAnimIndex].AnimClip);
		}
		else
		{
			gameObject.animation.SafeCrossFade(_animations[_currentAnimIndex].AnimClip,_crossFadeLength);
		}
		_currentAnimLoopCount++;
	}
}
