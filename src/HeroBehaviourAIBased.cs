/*
 * Builds a hero's step list by character type. Every hero gets HoldPosition at 2,
 * HiPriorityHoldPosition at 8 and UsingSkill at 100 on top of Wait at 1. Each type adds steps
 * between them, such as following at 4, acting at 5, avoiding at 6 and selecting a target at 7.
 * After sorting, higher numbers are tried first, so skill use outranks everything and target
 * selection is tried before the attack.
 */
using UnityEngine;

public class HeroBehaviourAIBased : BehaviourList
{
	public void CreateBehaves()
	{
		// Initialize creates the list with Wait and any ActionStep components already attached;
		// the steps below are added on top.
		Initialize();
		CharController c = GetComponent<CharController>();

		behaviours.Add(gameObject.AddComponent<HoldPosition>().Create(2, c));
		switch (GetComponent<CharController>().CharType)
		{
		case CharType.Cannoneer:
			behaviours.Add(gameObject.AddComponent<RangedAttackTarget>().Create(5, c));
			// Ranged types pair their attack with PlayerRangeAvoidTarget at 6, so keeping distance
			// is tried before attacking.
			behaviours.Add(gameObject.AddComponent<PlayerRangeAvoidTarget>().Create(6, c, 0.7f, 10));
			behaviours.Add(gameObject.AddComponent<SelectTarget>().Create(7, c, SelectionCriteria.Closest, false));
			break;
		case CharType.Melee:
			behaviours.Add(gameObject.AddComponent<PlayerFollowTarget>().Create(4, c, 10.5f, 0.2f));
			behaviours.Add(gameObject.AddComponent<AttackTarget>().Create(5, c));
			behaviours.Add(gameObject.AddComponent<SelectTarget>().Create(7, c, SelectionCriteria.Closest, true));
			break;
		case CharType.Archer:
			behaviours.Add(gameObject.AddComponent<RangedAttackTarget>().Create(5, c));
			behaviours.Add(gameObject.AddComponent<PlayerRangeAvoidTarget>().Create(6, c, 0.7f, 10));
			behaviours.Add(gameObject.AddComponent<SelectTarget>().Create(7, c, SelectionCriteria.Closest, false));
			break;
		case CharType.Healer:
			behaviours.Add(gameObject.AddComponent<FollowTarget>().Create(4, c, 3f));
			behaviours.Add(gameObject.AddComponent<HealTarget>().Create(5, c));

			// During battle the healer selects the friend with the lowest HP; otherwise it selects
			// the closest, as melee types do.
			if (LevelManager.IsOnBattle())
			{
				behaviours.Add(gameObject.AddComponent<SelectTarget>().CreateTargetFriends(7, c, SelectionCriteria.LowestHP));
			}
			else
			{
				behaviours.Add(gameObject.AddComponent<SelectTarget>().Create(7, c, SelectionCriteria.Closest, true));
			}
			break;
		case CharType.Mounted:
			behaviours.Add(gameObject.AddComponent<PlayerFollowTarget>().Create(4, c, 10.5f, 0.2f));
			behaviours.Add(gameObject.AddComponent<AttackTarget>().Create(5, c));
			behaviours.Add(gameObject.AddComponent<SelectTarget>().Create(7, c, SelectionCriteria.Closest, true));
			break;
		case CharType.Pikeman:
			behaviours.Add(gameObject.AddComponent<PlayerFollowTarget>().Create(4, c, 10.5f, 0.4f));
			behaviours.Add(gameObject.AddComponent<AttackTarget>().Create(5, c));
			behaviours.Add(gameObject.AddComponent<SelectTarget>().Create(7, c, SelectionCriteria.Closest, true));
			break;
		case CharType.Summoner:
			behaviours.Add(gameObject.AddComponent<DrainLifeTarget>().Create(5, c));
			behaviours.Add(gameObject.AddComponent<PlayerRangeAvoidTarget>().Create(6, c, 0.7f, 10));
			behaviours.Add(gameObject.AddComponent<SelectTarget>().Create(7, c, SelectionCriteria.Closest, false));
			break;
		case CharType.Wizard:
			behaviours.Add(gameObject.AddComponent<ChainLightTarget>().Create(5, c));
			behaviours.Add(gameObject.AddComponent<PlayerRangeAvoidTarget>().Create(6, c, 0.7f, 10));
			// Wizard adds no SelectTarget step here.
			break;
		}
		behaviours.Add(gameObject.AddComponent<HiPriorityHoldPosition>().Create(8, c));
		behaviours.Add(gameObject.AddComponent<UsingSkill>().Create(100, c));

		SortBehaves();
	}
}
