/*
 * Keeps a builder working at a building floor until that floor's upgrade ends. Entering faces the
 * building, sets the same floor depth used by the start-working walk, and plays the working loop.
 * Update polls the cache each frame. When no matching upgrade remains, it plays the finish
 * animation once and then walks the builder to a free spawn point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuilderWorkingState : BuilderState
{
	private Building _building;

	private int _floor;

	private bool _animating;

	public BuildingType BuildingWorking
	{
		get
		{
			return _building.buildingType;
		}
	}

	public int BuildingFloor
	{
		get
		{
			return _floor;
		}
	}

	public BuilderWorkingState(Building building, int floor)
	{
		_building = building;
		_floor = floor;
	}

	public override void OnEnter(BuilderController owner)
	{
		// Math.Sign gives 0 when both x values are equal.
		int dir = Math.Sign(_building.transform.position.x - owner.transform.position.x);
		owner.SetDirection(dir);
		owner.ModelContainer.SetVirtualZ(1f + (float)_floor * 0.05f);
		owner.AnimationController.PlayWorking();
	}

	public override void Update(BuilderController owner)
	{
		// Set once the finish animation starts, so the animation and the move are requested only
		// once.
		if (_animating)
		{
			return;
		}
		List<BuildingUpgradeOngoing> buildingsUpgradeOngoing = CacheHomeCastle.GetBuildingsUpgradeOngoing();
		if (!CacheHomeCastle.AreBuildingsDirty() && (buildingsUpgradeOngoing == null || !buildingsUpgradeOngoing.Exists((BuildingUpgradeOngoing obj) => obj.buildingType == _building.buildingType && obj.floor == _floor)))
		{
			_animating = true;
			owner.AnimationController.PlayFinishWork(delegate
			{
				owner.ChangeState(new BuilderMovingState(BuilderSpawnPointsManager.Instance.GetEmptyRandomSpawnPoint(owner)));
			});
		}
	}
}
