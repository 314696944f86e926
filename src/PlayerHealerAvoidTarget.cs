/*
 * Repositioning step for a support character anchored to the nearest Mounted, Melee or Pikeman
 * friend. Think reads the radar targets for their X span and the nearest offset on each side, then
 * picks a walk direction toward that friend or away from its target. It clears the direction when
 * movement is blocked or that target is already far enough, and Act walks the stored direction
 * unless the character is acting. Think declines when there are no targets, no friends or no such
 * friend.
 */
using UnityEngine;

	public class PlayerHealerAvoidTarget : ActionStep {
	 public float avoidDistance;
    /// <summary>
    /// Think sets this to -1, 0 or 1 and Act reads it.
    /// </summary>
    float direction = 0;
    public float flatFlootedDistance = 1;
	public float maxDisplacementFromPosition = 0.4f;

    public ActionStep Create (int priority, CharController controller, float avoidDistance, float flatFlootedDistance)
    {
        this.flatFlootedDistance = flatFlootedDistance;
		this.avoidDistance = avoidDistance;
		return base.Create(priority, controller);
    }

    public override void Act() {
        if (!controller.IsActing) {
			controller.Walk (direction, false, false);
		}
    }
	public override bool Think ()
	{
		Radar radar = controller.radar;
        CharController closerFriend = null;
        if(radar.TargetsCount == 0)
            return false;
        if (radar.HasFriends)
        {
            closerFriend = AssignCloserTanker();
            if (closerFriend == null)
                return false;
            float maxXPosEnemies = controller.X;
            float minXPosEnemies = controller.X;
            // These start at +10 and -10 so a side without targets still leaves a wide gap.
            float closerEnemyPlusXPosition = 10f;
            float farEnemyNegXposition = -10f;
            for (int i = 0; i < radar.TargetsCount; i++)
            {
                Targetable targ = radar.TargetsMemory[i];
                if (targ != null)
                {
                    float extremeXPos = targ.X;
                    float targXCalc = extremeXPos - controller.X;
                    if (targXCalc < 0)
                    {
                        if (targXCalc > farEnemyNegXposition)
                            farEnemyNegXposition = targXCalc;
                    }
                    else
                    {
                        if (targXCalc < closerEnemyPlusXPosition)
                            closerEnemyPlusXPosition = targXCalc;
                    }


                    // While min and max still equal the character's X, both are seeded with this
                    // target's X.
                    if (maxXPosEnemies == controller.X && minXPosEnemies == controller.X)
                    { 
                        maxXPosEnemies = extremeXPos;
                        minXPosEnemies = extremeXPos;
                    }
                    minXPosEnemies = Mathf.Min(extremeXPos, minXPosEnemies);
                    maxXPosEnemies = Mathf.Max(extremeXPos, maxXPosEnemies);
                }
            }
            // Declines when the nearest targets on each side are closer together than
            // flatFlootedDistance.
            if (Distance.X(closerEnemyPlusXPosition, farEnemyNegXposition) < flatFlootedDistance)
                return false;
            Targetable closestEnemyToRun = closerFriend.mind.GetValidTarget();
            // With targets on both sides inside twice avoidDistance, the character walks toward
            // the friend unless already within 0.2 of it; otherwise it walks away from the
            // friend's target.
            if (minXPosEnemies < controller.X && maxXPosEnemies > controller.X && Distance.X(minXPosEnemies, maxXPosEnemies) < avoidDistance * 2)
            {
                direction = closerFriend != null && Distance.X(controller, closerFriend) > 0.2f ? Mathf.Sign(closerFriend.X - controller.X) : 0;
            }
            else
            {
                direction = closestEnemyToRun != null ? Mathf.Sign(controller.X - closestEnemyToRun.X) : 0;
            }

            bool canMove = controller.CanMoveTo(controller.X) || controller.HasBuff(EffectType.MindControl);

            var hero = controller as Hero;
            if(hero != null)
            {
                // A hero outside its team's range may still move when heading back toward it, with
                // x acting as the lower bound and y as the upper.
                if(controller.X < hero.team.GetRangeToMovimentation.x && direction > 0 || controller.X > hero.team.GetRangeToMovimentation.y && direction < 0)
                {
                    canMove = true;
                }
            }

            if (!canMove || !CanMoveTowards(direction) || (closestEnemyToRun != null && Distance.X(closestEnemyToRun, controller) >= avoidDistance))
            {
                direction = 0;
            }

            // With zero direction it still accepts when no damaged char target is in attack range,
            // so Act walks with 0.
            return !HasTarget() || direction != 0;
        }
        return false;        
        
	}

    bool HasTarget()
    {
        var target = controller.mind.GetValidCharTarget();

        return target != null && Distance.X(target, controller) <= controller.status.currentStats.attackDistance && target.GetLifePercentage() < 1;
    }

    /// <summary>
    /// Returns the nearest qualifying friend by Distance.X, with the earlier one winning ties, or
    /// null if there is none.
    /// </summary>
    CharController AssignCloserTanker()
    {
        CharController closer = null;
        for (int i = 0; i < controller.radar.FriendsMemory.Count; i++)
        {
            if (controller.radar.FriendsMemory[i].CharType == CharType.Mounted || controller.radar.FriendsMemory[i].CharType == CharType.Melee || controller.radar.FriendsMemory[i].CharType == CharType.Pikeman)
            {
                if (closer == null || Distance.X(controller, closer)  >  Distance.X(controller, controller.radar.FriendsMemory[i]))
                {
                    closer = controller.radar.FriendsMemory[i];
                }
            }

        }
        return closer;
    }
}
