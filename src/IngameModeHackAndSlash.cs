/*
 * Runs a mode built from mob groups and ambushes. Init stores the typed descriptor and sets the
 * camera limits. Start shares loot across every enemy, spawns all groups, and the quest is won
 * once no enemies remain.
 */
using UnityEngine;

public class IngameModeHackAndSlash : IngameModeController {

	private IngameModeHackAndSlashDescriptor descriptor;

	public IngameModeHackAndSlash() : base() {
	}

	public override void Init(IngameModeDescriptor descriptor) {
		base.Init(descriptor);
		this.gameObject.name = "IngameModeHackAndSlash";
		this.descriptor = descriptor as IngameModeHackAndSlashDescriptor;
		CameraController.Instance.SetCameraLimits(new Vector2(StartX, endX));
	}
	
	/// <summary>
	/// Reads the descriptor stored by Init, so Init must run first.
	/// </summary>
	private void Start() {
		ShareEnemyLoot(descriptor.GetEnemyCount());
		SpawnAmbushList(descriptor.ambushes.descriptors);
		foreach (MobDescriptor mobDescriptor in descriptor.mobs.descriptors)
		{
			SpawnAndAddGroup(mobDescriptor.enemyGroup, mobDescriptor.x, false);
		}
	}

	protected override void CheckFinishCondition()
	{
		// Using <= rather than == still ends the quest if the count drops below zero.
		if(enemiesAlive <= 0)
		{
			DeclareFinished(QuestOutcome.Victory);
		}
	}
}
