/*
 * Runs a carry quest. The object to carry is placed 1.5 units before the right end, guardians
 * spawn at its position, and first-pass mobs and ambushes spawn in Start. The first activation of
 * the object spawns the second-pass mobs and ambushes, and the quest is won once the object is
 * reported returned.
 */
using UnityEngine;
using System.Collections.Generic;

public class IngameModeCarry : IngameModeController
{
	private IngameModeCarryDescriptor descriptor = null;

	public bool secondPass = false;
	public bool objectsToCarryCompleted = false;

	private ObjectToCarry objectToCarry = null;

	public override void Init(IngameModeDescriptor descriptor)
	{
		base.Init(descriptor);

		name = "IngameModeCarry";

		this.descriptor = descriptor as IngameModeCarryDescriptor;
		secondPass = false;
		objectsToCarryCompleted = false;

		objectToCarry = Instantiate(PrefabBankChar.Instance.GetObjectToCarry()) as ObjectToCarry;
		objectToCarry.Init(endX - 1.5f, this);

		CameraController.Instance.SetCameraLimits(new Vector2(StartX, endX));
	}

	void Start()
	{
		ShareEnemyLoot(descriptor.GetEnemyCount());

		SetupMobsAndAmbushes(descriptor.mobsFirstPass, descriptor.ambushesFirstPass);

		SpawnGuardians(descriptor.mobGuardians, objectToCarry.gameObject.transform.position.x);
	}

	private void SetupMobsAndAmbushes(Mobs mobs, Ambushes ambushes)
	{
		SpawnAmbushList(ambushes.descriptors);

		foreach (MobDescriptor mob in mobs.descriptors)
		{
			SpawnAndAddGroup(mob.enemyGroup, mob.x, false);
		}
	}

	public void SpawnGuardians(Mobs mob, float x)
	{
		// Only the first guardian descriptor is spawned, and it must yield at least one enemy for
		// enemyList[0] to exist.
		List<Enemy> enemyList = mob.descriptors[0].enemyGroup.Spawn(x);
		enemyList.Sort(
			delegate(Enemy a, Enemy b)
			{
				// The negated comparison sorts by level descending, so index 0 holds the highest
				// level. Every guardian tied at that level is enlarged by 1.4.
				return -a.status.level.CompareTo(b.status.level);
			} 
		);
		int highestLevel = enemyList[0].status.level;
		foreach (Enemy enemy in enemyList)
		{
			if (highestLevel == enemy.status.level)
			{
				enemy.gameObject.AddComponent<Enlarge>().ratio = 1.4f;
			}

			RegisterEnemy(enemy);
		}
	}

	protected override void CheckFinishCondition()
	{
		if (objectsToCarryCompleted == true)
		{
			DeclareFinished(QuestOutcome.Victory);
		}
	}

	public void ObjectToCarryActivated()
	{
		// The flag makes repeat activations spawn the second pass only once.
		if (secondPass == false)
		{
			secondPass = true;

			SetupMobsAndAmbushes(descriptor.mobsSecondPass, descriptor.ambushesSecondPass);
		}
	}

	public void ObjectToCarryReturned()
	{
		objectsToCarryCompleted = true;
	}
}
