/*
 * Runs a timed damage sphere: each frame it finds targets within the radius, deals one damage roll
 * to each at most once per tick interval, slows character targets, and destroys itself after its
 * duration. Setup must run before Start, which fixes the end time from duration.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageArea : MonoBehaviour
{
    public float radius;
    public float duration;

	private DamageSet damage;

	private int enemyLayerMask;

	private float tickTime;

	private float _slow;

	private float endingTime;


	/// <summary>
	/// Last hit time per target. Entries are never removed, so a target that leaves and returns
	/// still waits out its tick.
	/// </summary>
	private Dictionary<Targetable, float> enemiesMemory = new Dictionary<Targetable, float>();

	public void Setup(DamageSet damage, float duration, float radius, int enemyLayerMask, float tickTime)
	{
		this.damage = damage;
		this.duration = duration;
		this.radius = radius;
		this.enemyLayerMask = enemyLayerMask;
		this.tickTime = tickTime;
		_slow = 0.55f;
	}

	private void Start()
	{
		endingTime = Time.time + duration;
	}

	private void Update()
	{
		if (Time.time > endingTime)
		{
			Destroy(gameObject);
			return;
		}

		Collider[] enemies = Physics.OverlapSphere(transform.position, radius, enemyLayerMask);

		foreach (Collider enemy in enemies)
		{
			Targetable target = enemy.GetComponent<Targetable>();
			if (target != null)
			{
				if (!enemiesMemory.ContainsKey(target))
				{
					// float.MinValue lets the tick check pass at once, so a new target is hit on
					// its first frame inside.
					enemiesMemory[target] = float.MinValue;
				}

				if (Time.time > (enemiesMemory[target] + tickTime))
				{
					DamageInfos dmg = new DamageInfos();
					dmg.Setup(damage.RollDamage(1), false, false);
					target.TakeDamageOnArmor(dmg, DamageType.Spell, null);

					enemiesMemory[target] = Time.time;

					if (target is CharController)
					{
						// Slow is 55% of current walk speed: speed 6 gives a -3.3 move speed buff.
						float slowBonus = -((target as CharController).CurrentStats.walkSpeed * _slow);

						(target as CharController).AddBuffToMyself(new Buff(4, EffectType.MoveSpeed, slowBonus));
						(target as CharController).StatusFeedbackController.Add(SkillType.Slow, 4);
					}
				}
			}
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
