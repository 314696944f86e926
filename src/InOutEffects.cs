/*
 * Plays a list of animations forward for the in effect and backward for the out effect.
 * _isPlayingOrPlayedInEffect makes each direction run only once until the other one has been
 * played. With ClampForever an animation would keep playing after it ends, so LateUpdate stops any
 * animation whose normalized time has left the 0 to 1 range.
 */
using UnityEngine;
using System.Collections.Generic;

public class InOutEffects : MonoBehaviour
{
	public List<Animation> _animations;
	
	private bool _isPlayingOrPlayedInEffect = false;
	
	public void PlayInEffects()
	{
		if(_isPlayingOrPlayedInEffect == false)
		{
			_isPlayingOrPlayedInEffect = true;
			
			foreach(Animation anim in _animations)
			{
				anim.wrapMode = WrapMode.ClampForever;
				anim[anim.clip.name].normalizedTime = 0;
				anim[anim.clip.name].speed = 1;
				anim.Play();
			}
		}
	}
	
	public void PlayOutEffects()
	{
		if(_isPlayingOrPlayedInEffect == true)
		{
			_isPlayingOrPlayedInEffect = false;
			
			foreach(Animation anim in _animations)
			{
				anim.wrapMode = WrapMode.ClampForever;
				// The out effect starts from the end, at time 1, and runs at speed -1 back toward
				// 0.
				anim[anim.clip.name].normalizedTime = 1;
				anim[anim.clip.name].speed = -1;
				anim.Play();
			}
		}
	}
	
	public void SetTargetState(bool targetPlayedInAnimation)
	{
		if(targetPlayedInAnimation == true)
		{
			PlayInEffects();
		}
		else
		{
			PlayOutEffects();
		}
	}
	
	void LateUpdate()
	{
		foreach(Animation anim in _animations)
		{
			if(anim.isPlaying == true)
			{
				float normalizedTime = anim[anim.clip.name].normalizedTime;
				
				if((normalizedTime < 0) || (normalizedTime > 1))
				{
					anim.Stop();
				}
			}
		}
	}
}
