/*
 * A five-checkpoint progress bar for videos watched, drawn through GenericBar's SetPercentage.
 * UpdateBarGFX maps the count to a checkpoint with modulo 5 and animates forward one checkpoint at
 * a time, lighting each one it reaches. When the target is below the current checkpoint, it fills
 * the bar, lights the last checkpoint, pauses one second, drains the bar and resets.
 */
using UnityEngine;
using System.Collections;

public class WatchVideoProgressBarController : GenericBar 
{
	private const int MAX_BAR_INDEX = 5;
	private const float MILESTONE_ANIMATION_DURATION = 0.5f;
	private const float RESET_ANIMATION_DURATION = 0.3f;

	public SpriteText[]			_lockedCheckPointLabels;
	public SpriteText[]			_unlockedCheckPointLabels;
	public ParticleSystem[]		_effects;
	public ParticleSystem		_fillEffect;

	private int					_currMilestone;
	private float				_currPercentage;

	public void Start()
	{
		Reset();
	}

	public IEnumerator UpdateBarGFX(int videosWatched)
	{
		// 7 videos gives checkpoint 2 and a bar at 40%; 10 gives 0, which is below a current 2 and
		// so takes the fill-and-reset path.
		int targetMilestone = videosWatched % MAX_BAR_INDEX;
		float previousPercentage = _currPercentage;

		if (targetMilestone > _currMilestone)
		{
			// The total time stays 0.5 s whatever the distance; going from 1 to 4 spends about
			// 0.167 s on each step.
			float animationDuration = MILESTONE_ANIMATION_DURATION/(targetMilestone - _currMilestone);

			for (int milestone = _currMilestone; milestone < targetMilestone; milestone++)
			{
				float nextPercentage = (milestone + 1f) / MAX_BAR_INDEX;

				yield return StartCoroutine(Animate(previousPercentage, nextPercentage, animationDuration));
				ActivateMilestone(milestone);

				previousPercentage = nextPercentage;
			}

			_currMilestone = targetMilestone;
		}
		else if (targetMilestone < _currMilestone)
		{
			yield return StartCoroutine(Animate(previousPercentage, 1f, MILESTONE_ANIMATION_DURATION));
			ActivateMilestone(MAX_BAR_INDEX - 1);
			yield return new WaitForSeconds(1f);
			yield return StartCoroutine(Animate(1f, 0f, RESET_ANIMATION_DURATION));

			Reset();
		}
	}

	private IEnumerator Animate(float from, float to, float duration)
	{
		float alpha = 0;
		float sign = Mathf.Sign(to - from);

		// When draining, sign is -1, so the loop runs while the bar is above 0; when filling, it
		// runs until the bar reaches the target.
		while (_currPercentage * sign < to)
		{
			alpha += Time.deltaTime / duration;
			_currPercentage = Mathf.Lerp(from, to, alpha);
			SetPercentage(_currPercentage);

			yield return null;
		}
	}

	/// <summary>
	/// Empties the bar, sets the checkpoint back to 0 and shows every checkpoint as locked; the
	/// label arrays need at least MAX_BAR_INDEX entries.
	/// </summary>
	private void Reset()
	{
		_currPercentage = 0;
		_currMilestone = 0;

		SetPercentage(_currPercentage);

		for (int i = 0; i < MAX_BAR_INDEX; i++)
		{
			_lockedCheckPointLabels[i].gameObject.active = true;
			_unlockedCheckPointLabels[i].gameObject.active = false;
		}
	}

	/// <summary>
	/// Plays that checkpoint's effect and swaps its locked label for the unlocked one.
	/// </summary>
	private void ActivateMilestone(int index)
	{
		_effects[index].Play();

		_lockedCheckPointLabels[index].gameObject.active = false;
		_unlockedCheckPointLabels[index].gameObject.active = true;
	}
}
