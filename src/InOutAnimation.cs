using System;
using UnityEngine;

/// <summary>
/// Plays the show (in) and hide (out) clips of a popup or icon on its Animation and reports when
/// each ends. InPlayed is true from the end of the in clip until an out clip or a reset starts.
/// </summary>
public class InOutAnimation : MonoBehaviour
{
	public AnimationClip _inAnimation;
	public AnimationClip _outAnimation;

	public Action EventInAnimationFinished;
	public Action EventOutAnimationFinished;

	private AnimationClip _clip;
	private bool _playing;
	private bool _started;
	private bool _playingIn;
	private bool _outAfterIn;
	private float _startTime;

	public bool InPlayed { get; private set; }

	public bool IsPlayingAnimation()
	{
		return _playing;
	}

	/// <summary>
	/// Poses the object at the first frame of the in clip, i.e. hidden, ready to play in.
	/// </summary>
	public void SampleInAnimationStart()
	{
		Sample(_inAnimation, true);
	}

	public void SampleOutAnimationStart()
	{
		Sample(_outAnimation, false);
	}

	public void PlayInAnimation(float delay = 0f)
	{
		Play(_inAnimation, true, delay);
	}

	public void PlayOutAnimation(float delay = 0f)
	{
		Play(_outAnimation, false, delay);
	}

	/// <summary>
	/// The in clip, then at once the out clip.
	/// </summary>
	public void PlayInOutAnimation()
	{
		Play(_inAnimation, true, 0f);
		_outAfterIn = true;
	}

	private void Sample(AnimationClip clip, bool playingIn)
	{
		// The in (out) clip that is playing is rewound to its start and plays on.
		if (_playing && _playingIn == playingIn && _clip == clip)
		{
			if (_started)
			{
				Begin();
			}
			return;
		}
		_playing = false;
		_outAfterIn = false;
		InPlayed = false;
		// A destroyed object (a button its screen removed) compares equal to null: nothing is left to pose.
		if (clip != null && this != null)
		{
			Hierarchy.GetOrAddComponent<Animation>(gameObject).SampleInAnimationStart(clip);
		}
	}

	private void Play(AnimationClip clip, bool playingIn, float delay)
	{
		_clip = clip;
		_playingIn = playingIn;
		_outAfterIn = false;
		_playing = true;
		_started = false;
		InPlayed = false;
		_startTime = Time.time + delay;
		if (delay <= 0f)
		{
			Begin();
		}
	}

	private void Begin()
	{
		_started = true;
		if (_clip != null)
		{
			Hierarchy.GetOrAddComponent<Animation>(gameObject).SafePlay(_clip);
		}
	}

	private void Update()
	{
		if (!_playing)
		{
			return;
		}
		if (!_started)
		{
			if (Time.time >= _startTime)
			{
				Begin();
			}
			return;
		}
		if (_clip != null && GetComponent<Animation>().isPlaying)
		{
			return;
		}
		_playing = false;
		InPlayed = _playingIn;
		Action finished = _playingIn ? EventInAnimationFinished : EventOutAnimationFinished;
		if (_playingIn && _outAfterIn)
		{
			PlayOutAnimation();
		}
		if (finished != null)
		{
			finished();
		}
	}
}
