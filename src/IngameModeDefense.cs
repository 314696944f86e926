/*
 * Runs a wave defense in a fixed arena from -4.5 to 4.5 around TeamSpawnX 0. Descriptor waves
 * spawn alerted on alternating sides every timeBetweenWaves seconds, and victory comes once all
 * waves are out and no enemy is alive.
 */
using UnityEngine;

public class IngameModeDefense : IngameModeController
{
	private const float usableWidth = 10.0f;
	private const float enemySpawnX = 1.0f;

	private IngameModeDefenseDescriptor descriptor = null;

	private int current = 0;
	private float timer = 0.0f;

	public override void Init(IngameModeDescriptor descriptor)
	{
		base.Init(descriptor);

		this.descriptor = descriptor as IngameModeDefenseDescriptor;

		name = "IngameModeDefense";
		
		CameraController.Instance.SetCameraLimits(new Vector2(MinCharacterX-0.5f, MaxCharacterX+0.5f));
	}

	void Start()
	{
		ShareEnemyLoot(descriptor.GetEnemyCount());

		current = 0;
		// Starting the timer at the interval makes the first Update with a positive frame time
		// spawn wave 0 at once.
		timer = descriptor.timeBetweenWaves;
	}
	
	protected override void Update()
	{
		if (IsFinished() == true) return;
		
		base.Update();

		timer += Time.deltaTime;

		if (timer > descriptor.timeBetweenWaves)
		{
			if (current < descriptor.mobs.descriptors.Count)
			{
				// Even waves, starting with index 0, enter just beyond the right edge; odd ones
				// enter just beyond the left edge.
				if (current % 2 == 1)
				{
					SpawnAndAddGroup(descriptor.mobs.descriptors[current], MinCharacterX-1, true);
				}
				else
				{
					SpawnAndAddGroup(descriptor.mobs.descriptors[current], MaxCharacterX+1, true);
				}
				++current;
				// After the last wave the timer stays above the interval, so later frames go
				// straight to the victory check.
				if (current < descriptor.mobs.descriptors.Count)
				{
					timer = 0.0f;
				}
			}
			else
			{
				if (enemiesAlive <= 0)
				{
					DeclareFinished(QuestOutcome.Victory);
				}
			}
		}
	}

	public override float MinCharacterX
	{
		get { return TeamSpawnX - (usableWidth/2.0f) + 0.5f; }
	}

	public override float MaxCharacterX
	{
		get { return TeamSpawnX + (usableWidth/2.0f) - 0.5f; }
	}
	
	public override float TeamSpawnX
	{
		get { return 0.0f; }
	}
}
