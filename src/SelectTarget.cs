/*
 * Periodically picks a target from the radar memory, either enemies or friends, and writes it into
 * the mind. Think does the selection as a side effect and always returns false, so this step never
 * takes control, and Act does nothing. A new pick happens when the jittered delay timer runs out
 * or when the mind has no target. AssignTarget may keep the current target under bloodlust;
 * otherwise it builds a candidate list, sorts it by the chosen criterion and takes the first or
 * last element.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SelectTarget : ActionStep
{
	/// <summary>
	/// Up to 0.03 s of random jitter is added to each delay, which spreads the reselection times of
	/// steps created together.
	/// </summary>
	private const float randomRange = 0.03f;
	private Targetable target;
	public bool targetFriends = false;
	public SelectionCriteria criteria;
	private float delayTimer;
    public bool bloodlust;

	public float delay = 0.2f;

    public SelectTarget()
    {
    }

	public ActionStep Create(int priority, CharController controller, SelectionCriteria criteria, bool bloodlust)
	{
		return this.Create(priority, controller, criteria, bloodlust, false);
	}

	public ActionStep CreateTargetFriends(int priority, CharController controller, SelectionCriteria criteria)
	{
		return this.Create(priority, controller, criteria, false, true);
	}

	private ActionStep Create(int priority, CharController controller, SelectionCriteria criteria, bool bloodlust, bool targetFriends)
	{
		base.Create(priority, controller);
		// The first selection falls due delay plus jitter after creation, for example 0.2 + 0.01 =
		// 0.21 s later.
		this.delayTimer = Time.time + this.delay + UnityEngine.Random.Range(0f, randomRange);
		this.criteria = criteria;
		this.targetFriends = targetFriends;
        this.bloodlust = bloodlust;

		return this;
	}

	public override void Act()
	{
	}

	int DistanceCompare(Targetable a, Targetable b)
	{
		return Distance.X(a, controller).CompareTo(Distance.X(b, controller));
	}

	int ArmorCompare(Targetable a, Targetable b)
	{
		return a.GetArmor().CompareTo(b.GetArmor());
	}

	int LifeCompare(Targetable a, Targetable b)
	{
		return a.GetLifePercentage().CompareTo(b.GetLifePercentage());
	}

	int AbsoluteLifeCompare(Targetable a, Targetable b)
	{
		return a.GetCurrentLife().CompareTo(b.GetCurrentLife());
	}

	public override bool Think()
	{
		if (this.delayTimer < Time.time || controller.mind.Target == null)
		{
			this.delayTimer = delay + Time.time + UnityEngine.Random.Range(0f, randomRange);
			this.target = AssignTarget(criteria, targetFriends);

			// A failed search leaves the previous target in place rather than clearing it.
			if (this.target != null)
			{
				controller.mind.Target = this.target;
			}
		}

		return false;
	}

    Targetable AssignTarget(SelectionCriteria criteria, bool tgtFriends)
    {
        // With bloodlust, a current target still within attack distance is kept without any
        // search.
        if (bloodlust && controller.mind.Target != null && (Distance.FatX(controller.mind.Target, controller) < controller.CurrentStats.attackDistance)) 
        {
            
            return controller.mind.Target;
        }
        List<Targetable> enemies = new List<Targetable>();

        if (tgtFriends)
        {
            foreach (CharController candidate in controller.radar.FriendsMemory)
            {
                if (controller.ConsidersFriend(candidate))
                {
                    enemies.Add(candidate);
                }
            }
        }
        else
        {
            if (controller.radar != null)
            {
                foreach (Targetable candidate in controller.radar.TargetsMemory)
                {
                    if (controller.ConsidersEnemy(candidate))
                    {
                        // A candidate that fails this component check is returned at once,
                        // skipping the sorting below.
                        if ((candidate.GetComponent<CharController>() != null && !candidate.GetComponent<CharController>().HasBuff(EffectType.MindControl)) 
                        || candidate.GetComponent<Targetable>() != null)
                        {
                            enemies.Add(candidate);
                        }
                        else{
                            return candidate;
                        }
                    }
                }
            }
        }
        

        if (enemies.Count > 0)
        {
            switch (criteria)
            {
                case SelectionCriteria.Closest:
                    // The sort is ascending by X distance, so index 0 is the nearest candidate and
                    // the last element the farthest.
                    enemies.Sort(DistanceCompare);

                    return enemies[0];
                case SelectionCriteria.Farthest:
                    enemies.Sort(DistanceCompare);

                    return enemies[enemies.Count - 1];
                case SelectionCriteria.HighestArmor:
                    enemies.Sort(ArmorCompare);

                    return enemies[enemies.Count - 1];
                case SelectionCriteria.LowestArmor:
                    enemies.Sort(ArmorCompare);

                    return enemies[0];
                case SelectionCriteria.HighestHP:
                    // HighestHP ranks by absolute current life, while LowestHP below ranks by life
                    // percentage.
                    enemies.Sort(AbsoluteLifeCompare);

                    return enemies[enemies.Count - 1];
                case SelectionCriteria.LowestHP:
                    enemies.Sort(LifeCompare);

                    return enemies[0];
            }
        }

        // Reached when there are no candidates or when the criterion has no case above.
        return null;
    }
}
