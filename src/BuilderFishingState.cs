/*
 * Keeps a builder fishing. Entering saves the current virtual depth, moves to a fixed depth of
 * -0.9 facing left, and OnExit restores the saved depth. Each Update checks a deadline. Once it
 * passes, one of three catch animations plays, and that animation's completion callback restarts
 * the base loop and sets a new deadline.
 */
using System;
using UnityEngine;

public class BuilderFishingState : BuilderState
{
	private float _lastVirtualZ;

	private float _timeToDoSecondAnimation;

	private bool _animating;

	public override void OnEnter(BuilderController owner)
	{
		SetTime();
		_lastVirtualZ = owner.ModelContainer.VirtualZ;
		owner.AnimationController.PlayFishing();
		owner.ModelContainer.SetVirtualZ(-0.9f);
		owner.SetDirection(-1);
	}

	public override void Update(BuilderController owner)
	{
		if (!_animating && Time.time > _timeToDoSecondAnimation)
		{
			_animating = true;
			// Integer Range excludes the upper bound, so the index is 0, 1 or 2.
			int animationIndex = UnityEngine.Random.Range(0, 3);
			switch (animationIndex)
			{
			case 0:
				owner.AnimationController.PlayFishingBoot(delegate
				{
					PlayMainAnimation(owner);
				});
				break;
			case 1:
				owner.AnimationController.PlayFishingBottle(delegate
				{
					PlayMainAnimation(owner);
				});
				break;
			case 2:
				owner.AnimationController.PlayFishingFish(delegate
				{
					PlayMainAnimation(owner);
				});
				break;
			}
		}
	}

	public override void OnExit(BuilderController owner)
	{
		owner.ModelContainer.SetVirtualZ(_lastVirtualZ);
	}

	private void SetTime()
	{
		// The deadline lies 6 to 9 seconds ahead. For example, a roll of 2.5 gives 5 + 2.5 = 7.5 s
		// from now.
		_timeToDoSecondAnimation = Time.time + 5f + UnityEngine.Random.Range(1f, 4f);
	}

	private void PlayMainAnimation(BuilderController owner)
	{
		SetTime();
		_animating = false;
		owner.AnimationController.PlayFishing();
	}
}
