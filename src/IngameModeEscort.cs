/*
 * Runs an escort quest. Init creates the escorted character with level-scaled stats, shares loot,
 * and spawns every ambush and mob at once. ObjectToEscortDestroyed declares defeat and
 * ObjectToEscortArrived declares victory. On finish the escort runs right while the enemies flee.
 */
using UnityEngine;

public class IngameModeEscort : IngameModeController
{
	private IngameModeEscortDescriptor descriptor = null;
	private ObjectToEscort objectToEscort = null;

	public ObjectToEscort EscortObject
	{
		get { return objectToEscort; }
	}

	public Vector3 EscortCurrentPos
	{
		get { return objectToEscort.CharController.transform.position; }
	}

	public float EscortX
	{
		get { return objectToEscort.CharController.transform.position.x; }
	}

	public override void Init(IngameModeDescriptor descriptor)
	{
		base.Init(descriptor);

		name = "IngameModeEscort";

		this.descriptor = descriptor as IngameModeEscortDescriptor;

		CameraController.Instance.SetCameraLimits(new Vector2(StartX, endX));
		
		CreateObjectToEscort();

		// The base-typed parameter still dispatches to the escort descriptor's GetEnemyCount,
		// which counts mobs and ambushes before either spawns.
		ShareEnemyLoot(descriptor.GetEnemyCount());

		SpawnAmbushList(this.descriptor.ambushes.descriptors);
		foreach (MobDescriptor mob in this.descriptor.mobs.descriptors)
		{
			SpawnAndAddGroup(mob.enemyGroup, mob.x, false);
		}
	}

	private void CreateObjectToEscort()
	{
		objectToEscort = Instantiate(PrefabBankChar.Instance.GetObjectToEscort()) as ObjectToEscort;

		// Init stats
		CharController charController = objectToEscort.CharController;
		// The escort's stats are the converted escortedStats at the quest level.
		CharStats stats = descriptor.escortedStats.Convert().GetBaseStatSetAtLevel(descriptor.level);
		charController.Init(stats);

		objectToEscort.Init(this);
	}
	
	public void ObjectToEscortDestroyed()
	{
		DeclareFinished(QuestOutcome.Defeat);
	}
	
	public void ObjectToEscortArrived()
	{
		DeclareFinished(QuestOutcome.Victory);
	}

	public override void OnFinish()
	{
		base.OnFinish();

		// The escort is not in enemies, so base.OnFinish leaves it alone; it runs right whatever
		// the outcome.
		CharController charController = objectToEscort.CharController;
		ActionStep runAway = charController.gameObject.AddComponent<RunAway>().Create(100, charController);
		charController.gameObject.GetComponent<RunAway>().SetDirection(WalkDirection.Right);
		charController.mind.AddActionStep(runAway);
		charController.mind.SortBehaves();
	}
}
