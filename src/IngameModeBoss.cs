/*
 * Runs a boss fight. Init records the descriptor and camera limits, and Start spreads loot over
 * every listed enemy but spawns only the first mob descriptor's group at its x. The fight is won
 * when no registered enemy is alive.
 */
using UnityEngine;

public class IngameModeBoss : IngameModeController
{
	#region Members

	private IngameModeBossDescriptor descriptor = null;

	#endregion

	public override void Init(IngameModeDescriptor descriptor)
	{
		base.Init(descriptor);

		name = "IngameModeBoss";

		this.descriptor = descriptor as IngameModeBossDescriptor;

		CameraController.Instance.SetCameraLimits(new Vector2(StartX, endX));
	}
	
	void Start()
	{
		ShareEnemyLoot(descriptor.GetEnemyCount());

		SpawnAndAddGroup(descriptor.mobs.descriptors[0].enemyGroup, descriptor.mobs.descriptors[0].x, false);
	}

	protected override void CheckFinishCondition()
	{
		if (enemiesAlive <= 0)
		{
			DeclareFinished(QuestOutcome.Victory);
		}
	}
}
