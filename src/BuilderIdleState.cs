/*
 * Idle loop for a builder at a spawn point. Entering plays the first idle animation, faces a
 * random side and sets the depth taken from the point's height, which stays 0 with a null point.
 * Update waits for a random deadline, then plays the second idle once. Its callback sets a new
 * deadline and returns to the first.
 */
using System;
using UnityEngine;

public class BuilderIdleState : BuilderState
{
	private float _timeToDoSecondAnimation;

	private bool _animating;

	private BuilderSpawnPoint _spawnPoint;

	private float _virtualZ;

	public BuilderIdleState(BuilderSpawnPoint spawnPoint)
	{
		_spawnPoint = spawnPoint;
		if (_spawnPoint != null)
		{
			_virtualZ = ModelContainer.GetVirtualZFromY(_spawnPoint.transform.position.y);
		}
	}

	public override void OnEnter(BuilderController owner)
	{
		SetTime();
		owner.AnimationController.PlayIdle1();
		int dir = ((!(UnityEngine.Random.value < 0.5f)) ? 1 : (-1));
		owner.SetDirection(dir);
		owner.ModelContainer.SetVirtualZ(_virtualZ);
	}

	public override void Update(BuilderController owner)
	{
		if (!_animating && Time.time > _timeToDoSecondAnimation)
		{
			_animating = true;
			owner.AnimationController.PlayIdle2(delegate
			{
				SetTime();
				_animating = false;
				owner.AnimationController.PlayIdle1();
			});
		}
	}

	private void SetTime()
	{
		// The deadline lies 5 to 7 seconds from now.
		_timeToDoSecondAnimation = Time.time + 4f + UnityEngine.Random.Range(1f, 3f);
	}
}
