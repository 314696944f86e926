/*
 * Waits each frame for the tracked x (the escort in Escort mode, otherwise the team) to pass this
 * point in the set direction. It then spawns its enemy group 2 units to the left and destroys
 * itself. Init must run before the first Update.
 */
using UnityEngine;

public class Ambush : MonoBehaviour
{
	public LevelManager levelManager;

	public IngameModeController modeController;

	public EnemyGroup enemyGroup;

	public int direction;

	public void Init(LevelManager levelManager, IngameModeController modeController, AmbushDescriptor descriptor)
	{
		this.levelManager = levelManager;
		this.modeController = modeController;
		enemyGroup = descriptor.enemyGroup;
		base.transform.position = new Vector3(descriptor.x, 0f, 0f);
		direction = descriptor.direction;
	}

	private void Update()
	{
		float deltaX;
		if (modeController.virtualDescriptor.mode == IngameMode.Escort)
		{
			deltaX = (modeController as IngameModeEscort).EscortX - base.transform.position.x;
		}
		else
		{
			deltaX = levelManager.team.X - base.transform.position.x;
		}
		// Mathf.Sign returns 1 for zero, so reaching the exact x also triggers when direction is
		// positive.
		if (Mathf.Sign(deltaX) == Mathf.Sign(direction))
		{
			modeController.SpawnAndAddGroup(enemyGroup, base.transform.position.x - 2f, true);
			Object.Destroy(base.gameObject);
		}
	}
}
