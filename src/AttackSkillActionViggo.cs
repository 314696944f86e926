/*
 * Skill-using action steps: each Think decides when the character may fire a skill, and each Act
 * triggers it through the character controller.
 */
using UnityEngine;

/// <summary>
/// Can be any action skill step but shouldn't be used without AttackSkill, because think and act are hard coded.
/// </summary>
public class HasEnemiesSpecificSkillUse : ActionStep
{

	public Skill skill;

	public HasEnemiesSpecificSkillUse()
	{
	}

	public override void Act()
	{
		controller.UseAnySkill(Vector3.zero, null);
		skill.Use();
	}

	public override bool Think()
	{
		// Chosen only when some skill is ready and the radar currently reports enemies.
		return controller.motionController.IsAnySkillReady() && controller.radar.HasEnemies;
	}
}
public class NecromancerSkillUse : ActionStep
{

	public RessurectSkill skill;

	// only ressurect after timer
	private float counter;
	private float timer = 0.2f;

	public override void Act()
	{
		controller.UseAnySkill(Vector3.zero, null);
	}

	public override bool Think()
	{
		bool ressurected = false;

		// Scans at most every 0.2 seconds. Because counter starts at 0, the first ready check
		// scans at once, and between scans Think returns false.
		if (skill.IsReady && Time.time > counter)
		{
			// The list is rebuilt on each scan, keeping only visible, non-DarknessSkeleton Enemy
			// components in range. Think is true only if at least one was added.
			skill.ressurects.Clear();

			Collider[] skeletons = Physics.OverlapSphere(controller.transform.position, 2.4f, 1 << 12);

			for (int i = 0; i < skeletons.Length; i++)
			{
				Enemy skeleton = skeletons[i].gameObject.GetComponent<Enemy>();
				if (skeleton != null && skeleton.enemyType != EnemyCharType.DarknessSkeleton && !skeleton.modelContainer.IsHidden)
				{
					skill.ressurects.Add(skeleton.gameObject);
					ressurected = true;
				}

			}

			counter = Time.time + timer;
		}

		return ressurected;
	}
}

public class SimpleSkillUse : ActionStep
{

	public override void Act()
	{
		controller.UseSkill(Vector3.zero, null);
	}

	public override bool Think()
	{
		return controller.motionController.IsAnySkillReady();
	}
}
