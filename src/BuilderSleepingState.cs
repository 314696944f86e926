/*
 * Holds a builder asleep at a spawn point. The constructor turns the point's world Y into a
 * virtual depth once. Entering plays the sleeping loop, faces a random side and applies that
 * depth.
 */
using System;
using UnityEngine;

public class BuilderSleepingState : BuilderState
{
	private BuilderSpawnPoint _spawnPoint;

	private float _virtualZ;

	public BuilderSleepingState(BuilderSpawnPoint spawnPoint)
	{
		_spawnPoint = spawnPoint;
		if (_spawnPoint != null)
		{
			_virtualZ = ModelContainer.GetVirtualZFromY(_spawnPoint.transform.position.y);
		}
	}

	public override void OnEnter(BuilderController owner)
	{
		owner.AnimationController.PlaySlepping();
		// Random.value below 0.5 faces left (-1), anything else faces right (1).
		int dir = ((!(UnityEngine.Random.value < 0.5f)) ? 1 : (-1));
		owner.SetDirection(dir);
		owner.ModelContainer.SetVirtualZ(_virtualZ);
	}
}
