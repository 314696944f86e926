using System;
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;

public static class AnimationUtil 
{
	/// <summary>
	/// Registers the clip under its own name only if that name is free; an existing clip with the
	/// same name is kept and played instead.
	/// </summary>
	private static void AddNewClip(this Animation animation, AnimationClip clip)
	{
		if(animation.GetClip(clip.name) == null)
		{
			animation.AddClip(clip,clip.name);
		}
	}
	
	/// <summary>
	/// Speed is length over wanted duration, e.g. a 2 s clip with newDuration 4 gets speed 0.5. A
	/// newDuration of 0 makes the float division give infinity.
	/// </summary>
	public static void SetLength(this Animation animation, string anim, float newDuration)
	{
		animation[anim].speed = animation.GetClip(anim).length / newDuration;
	}
	
	public static void SafePlay(this Animation animation, AnimationClip clip)
	{
        AddNewClip(animation, clip);
        animation.Play(clip.name);
	}
	
	public static void SafeCrossFade(this Animation animation, AnimationClip clip, float fadeLength = 0.1f)
	{
        AddNewClip(animation, clip);
        animation.CrossFade(clip.name, fadeLength);
    }
	
	/// <summary>
	/// Coroutine for StartCoroutine or yield; it ends once the animation is destroyed, disabled or
	/// no longer playing.
	/// </summary>
	public static IEnumerator PlayAndWait(this Animation animation)
	{
		animation.Play();
		// Waits one frame before polling so isPlaying reflects the play just started.
		yield return null;
		while(animation != null && animation.enabled 
			&& animation.isPlaying)
		{
			yield return null;
		}
	}
	
	public static IEnumerator PlayAndWait(this Animation animation, AnimationClip clip)
	{
		animation.SafePlay(clip);
		yield return null;
		while(animation != null && animation.enabled 
			&& animation.isPlaying)
		{
			yield return null;
		}
	}
	
	public static IEnumerator PlayAndWait(this Animation animation, AnimationClip clip, float fadeLength)
	{
		animation.SafeCrossFade(clip,fadeLength);
		yield return null;
		while(animation != null && animation.enabled 
			&& animation.isPlaying)
		{
			yield return null;
		}
	}
	
	public static IEnumerator WaitWhileIsplaying(this Animation animation)
	{
		yield return null;
		while(animation != null && animation.enabled 
			&& animation.isPlaying)
		{
			yield return null;
		}
	}


	//
	// Sample Animations
	//

	/// <summary>
	/// Sample() from animation start clip.
	/// </summary>
	/// <param name="animation">animation loaded with clips.</param>
	public static void SampleInAnimationStart(this Animation animation)
	{
		animation.Stop();
		animation.Play();
		animation.Sample();
		animation.Stop();
	}
	
	/// <summary>
	/// Sample() from start of the specified clip.
	/// </summary>
	/// <param name="animation">animation loaded with clips.</param>
	/// <param name="clip">clip to sample.</param>
	public static void SampleInAnimationStart(this Animation animation, AnimationClip clip)
	{
		animation.Stop();
		animation.Play(clip.name);
		animation.Sample();
		animation.Stop();
	}

	/// <summary>
	/// Sample() from start of the clip with the specified name.
	/// </summary>
	/// <param name="animation">animation loaded with clips.</param>
	/// <param name="clipName">clip name to sample.</param>
	public static void SampleInAnimationStart(this Animation animation, string clipName)
	{
		animation.Stop();
		animation.Play(clipName);
		animation.Sample();
		animation.Stop();
	}

	/// <summary>
	/// Sample() frame of animation clip at normalized time 1.0f.
	/// </summary>
	/// <param name="animation">animation loaded with clips.</param>
	public static void SampleInAnimationEnd(this Animation animation)
	{
		SampleInNormalizedTime(animation, animation.clip.name, 1f);
	}

	/// <summary>
	/// Sample() frame of animation clip at normalized time 1.0f.
	/// </summary>
	/// <param name="animation">animation loaded with clips.</param>
	/// <param name="clip">clip to sample.</param>
	public static void SampleInAnimationEnd(this Animation animation, AnimationClip clip)
	{
		SampleInNormalizedTime(animation, clip.name, 1f);
	}

	/// <summary>
	/// Sample() animation clip at normalized time 1.0f.
	/// </summary>
	/// <param name="animation">animation loaded with clips.</param>
	/// <param name="clipName">clip name to sample.</param>
	public static void SampleInAnimationEnd(this Animation animation, string clipName)
	{
		SampleInNormalizedTime(animation, clipName, 1f);
	}

	/// <summary>
	/// Sample() animation frame in normalized time using the default clip.
	/// </summary>
	/// <param name="animation">animation containing the default clip.</param>
	/// <param name="normalizedTime">normalized time [0f to 1f] of the default clip.</param>
	public static void SampleInNormalizedTime(this Animation animation, float normalizedTime)
	{
		SampleInNormalizedTime(animation, animation.clip.name, normalizedTime);
	}

	/// <summary>
	/// Sample() frame in normalized time of the clip with specified name.
	/// <para></para>
	/// The Sample() frame of the specified clip name ignores the current running clip.
	/// </summary>
	/// <param name="animation">animation containing the clip specified.</param>
	/// <param name="name">clip name used in sample, the current running clip is ignored.</param>
	/// <param name="normalizedTime">normalized time of the clip value in range [0f to 1f].</param>
	public static void SampleInNormalizedTime(this Animation animation, string name, float normalizedTime)
	{
		animation.PlayInNormalizedTime(name, normalizedTime);
		animation.Stop();
	}

	/// <summary>
	/// Sample() animation frame in normalized time using the default clip.
	/// <para></para>
	/// The animation is not stopped after Play() and frame sample.
	/// </summary>
	/// <param name="animation">animation containing the default clip.</param>
	/// <param name="normalizedTime">normalized time [0f to 1f] of the default clip.</param>
	public static void PlayInNormalizedTime(this Animation animation, float normalizedTime)
	{
		animation.PlayInNormalizedTime(animation.clip.name, normalizedTime);
	}

	/// <summary>
	/// Sample() frame in normalized time of the clip with specified name.
	/// <para></para>
	/// The Sample() frame of the specified clip name ignores the current running clip.
	/// <para></para>
	/// The animation is not stopped after Play() and frame sample.
	/// </summary>
	/// <param name="animation">animation containing the clip specified.</param>
	/// <param name="name">clip name used in sample, the current running clip is ignored.</param>
	/// <param name="normalizedTime">normalized time of the clip value in range [0f to 1f].</param>
	public static void PlayInNormalizedTime(this Animation animation, string name, float normalizedTime)
	{
		animation.Stop();
		animation.Play(name);
		animation[name].normalizedTime = normalizedTime;
		animation.Sample();
	}
}
