using UnityEngine;
using System;

namespace Game.AI
{
	/// <summary>
	/// Judges skills for an AI team: when a member's skill is worth casting and on whom, and how the
	/// team gets out of an enemy's area skill. Skills that implement ISkillAITargeting or
	/// ISkillAIAvoid answer for themselves.
	/// </summary>
	public class SkillAssistant
	{
		/// <summary>
		/// Chance in percent of casting: for attack skills the share of enemies within the hero's
		/// reach, for friendly skills the share of the team's life that is missing, otherwise 50
		/// while enemies are seen.
		/// </summary>
		public bool TryEvaluatingSkill(Type skillType, out int decision, out float suggestedX, out int suggestedFormation, Hero hero)
		{
			suggestedX = hero.X;
			suggestedFormation = 0;
			decision = 0;
			TeamController enemyTeam = GetEnemyTeam(hero);
			if (enemyTeam == null)
			{
				return false;
			}
			if (SkillController.IsAttackSkill(hero))
			{
				float reach = Mathf.Max(hero.GetPrimarySkill().GetAreaRadius(), hero.CurrentStats.attackDistance);
				int enemies = 0;
				int inReach = 0;
				foreach (Hero enemy in enemyTeam.GetAliveMembers())
				{
					enemies++;
					if (Mathf.Abs(enemy.X - hero.X) <= reach)
					{
						inReach++;
					}
				}
				decision = (enemies > 0) ? (100 * inReach / enemies) : 0;
			}
			else if (SkillController.IsFriendlySkill(hero))
			{
				decision = Mathf.RoundToInt(100f * hero.team.TeamLifePercentage());
			}
			else
			{
				decision = hero.radar.HasEnemies ? 50 : 0;
			}
			return decision > 0;
		}

		/// <summary>
		/// Attack skills aim at the enemy nearest the hero, friendly skills at the most hurt team
		/// member, other skills at the hero's own target.
		/// </summary>
		public bool TryToAssignTarget(Type skillType, out CharController target, out Vector3 targetPosition, Hero hero)
		{
			ISkillAITargeting targeting = hero.GetPrimarySkill() as ISkillAITargeting;
			if (targeting != null)
			{
				return targeting.TryToAssignTarget(out target, out targetPosition);
			}
			target = null;
			if (SkillController.IsAttackSkill(hero))
			{
				TeamController enemyTeam = GetEnemyTeam(hero);
				if (enemyTeam != null)
				{
					foreach (Hero enemy in enemyTeam.GetAliveMembers())
					{
						if (target == null || Mathf.Abs(enemy.X - hero.X) < Mathf.Abs(target.X - hero.X))
						{
							target = enemy;
						}
					}
				}
			}
			else if (SkillController.IsFriendlySkill(hero))
			{
				foreach (Hero member in hero.team.GetAliveMembers())
				{
					if (target == null || member.GetMaxLifePercentage() < target.GetMaxLifePercentage())
					{
						target = member;
					}
				}
			}
			else
			{
				target = hero.mind.Target as CharController;
			}
			targetPosition = (target != null) ? target.GetModelCenter() : hero.transform.position;
			return target != null;
		}

		/// <summary>
		/// An enemy area skill can be avoided while it lasts; time is how long that is.
		/// </summary>
		public bool TryToAvoidSkill(Type skillType, out float time, AITeamController team, Skill skill)
		{
			ISkillAIAvoid avoid = skill as ISkillAIAvoid;
			if (avoid != null)
			{
				int direction;
				CharController target;
				return avoid.AvoidSkill(out direction, out time, out target);
			}
			time = Mathf.Max(skill.DurationTotal, 1f);
			return skill.GetAreaRadius() > 0f;
		}

		/// <summary>
		/// The evade walks the team away from where the skill was aimed.
		/// </summary>
		public bool TryEvadeAction(Skill skill, out Action act, AITeamController team)
		{
			act = delegate
			{
				team.Walk(AwayFrom(team, skill));
			};
			return skill.GetAreaRadius() > 0f;
		}

		/// <summary>
		/// True, and the team walks out, while a member stands inside the skill's area during its
		/// remaining time.
		/// </summary>
		public bool AvoidSkill(Type skillType, AITeamController team, Skill skill, float restingTime)
		{
			float radius = skill.GetAreaRadius();
			if (restingTime <= 0f || radius <= 0f)
			{
				return false;
			}
			float center = skill.LastTargetPos.x;
			bool inside = team.GetAliveMembers().Exists(h => Mathf.Abs(h.X - center) < radius + h.GetRadius());
			if (inside)
			{
				team.Walk(AwayFrom(team, skill));
			}
			return inside;
		}

		private int AwayFrom(AITeamController team, Skill skill)
		{
			return (team.X >= skill.LastTargetPos.x) ? 1 : -1;
		}

		private TeamController GetEnemyTeam(Hero hero)
		{
			AITeamController team = hero.team as AITeamController;
			return (team != null) ? team.GetEnemyTeam() : null;
		}
	}
}
