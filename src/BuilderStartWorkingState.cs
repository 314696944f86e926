/*
 * Walks a builder to its work spot beside a building floor, then switches to working there. It
 * reuses the moving state's walk and releases the builder's spawn point on entry. Every frame, it
 * sends the builder back to a free spawn point once the cache is not dirty and no ongoing upgrade
 * matches this building type and floor.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuilderStartWorkingState : BuilderMovingState
{
	private Building _building;

	private int _floor;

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

	public BuilderStartWorkingState(Building building, int floor, float offset)
		: base(new Vector3(building.transform.position.x + offset + ((floor == 0) ? 0f : (offset * 0.5f * (float)floor)), 1f + (float)floor * 0.05f))
	{
		_building = building;
		_floor = floor;
	}

	public override void OnEnter(BuilderController owner)
	{
		BuilderSpawnPointsManager.Instance.RemoveBuilderFromSpawnPoint(owner);
		base.OnEnter(owner);
		// Base OnEnter starts the walk animation, so the start-work animation is played after it.
		owner.AnimationController.PlayStartWork();
	}

	public override void Update(BuilderController owner)
	{
		base.Update(owner);
		List<BuildingUpgradeOngoing> buildingsUpgradeOngoing = CacheHomeCastle.GetBuildingsUpgradeOngoing();
		if (!CacheHomeCastle.AreBuildingsDirty() && (buildingsUpgradeOngoing == null || !buildingsUpgradeOngoing.Exists((BuildingUpgradeOngoing obj) => obj.buildingType == _building.buildingType && obj.floor == _floor)))
		{
			_movementController.Stop();
			owner.ChangeState(new BuilderMovingState(BuilderSpawnPointsManager.Instance.GetEmptyRandomSpawnPoint(owner)));
		}
	}

	protected override void ArrivedAtTarget(BuilderController owner)
	{
		owner.ChangeState(new BuilderWorkingState(_building, _floor));
	}
}
