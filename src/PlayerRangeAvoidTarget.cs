/*
 * Retreat step for ranged and healer characters that keeps away from the enemy while staying
 * anchored to a nearby frontline friend. Think picks that friend, measures enemy positions from
 * EnemiesMemory and chooses a walk direction. It accepts only when the enemy to flee from is
 * inside avoidDistance, movement is allowed and the character stays within
 * maxDisplacementFromPosition of its team slot. Act then walks the stored direction unless the
 * character is acting. Healers flee from the friend's target, others from their own.
 */
using UnityEngine;

public class PlayerRangeAvoidTarget : ActionStep {
    public float avoidDistance;
    public float maxDisplacementFromPosition;
    float direction = 0;
    public float flatFootedDistance = 1;

    /// <summary>
    /// Sets both distances before the base Create call, whose result is returned.
    /// </summary>
    public ActionStep Create(int priority, CharController controller, float avoidDistance, float flatFootedDistance)
    {
        this.flatFootedDistance = flatFootedDistance;
        this.avoidDistance = avoidDistance;
        return base.Create(priority, controller);
    }
    public override void Act() {
        if (!controller.IsActing)
        {
            controller.Walk (direction, false, false);
		}
    }
    public override bool Think() {
        Radar radar = controller.radar;
        CharController closerFriend = null;
        if (radar.HasFriends)
        {
            closerFriend = AssignCloserTanker();
            if (closerFriend == null)
                return false;
            float maxXPosEnemies = controller.X;
            float minXPosEnemies = controller.X;
            // These start at +10 and -10 so a side with no enemy leaves a wide gap.
            float closerEnemyPlusXPosition = 10f;
            float farEnemyNegXposition = -10f;
            for (int i = 0; i < radar.EnemiesMemory.Count; i++)
            {
                float targXCalc = radar.EnemiesMemory[i].X - controller.X;
                if(targXCalc < 0)
                {
                    if(targXCalc > farEnemyNegXposition)
                        farEnemyNegXposition = targXCalc;
                }
                else 
                {
                    if (targXCalc < closerEnemyPlusXPosition)
                        closerEnemyPlusXPosition = targXCalc;
                }
                // Seeds min and max from this enemy while both still equal the character's X.
                if (maxXPosEnemies == controller.X && minXPosEnemies == controller.X)
                {
                    maxXPosEnemies = radar.EnemiesMemory[i].X;
                    minXPosEnemies = radar.EnemiesMemory[i].X;
                }
                if (radar.EnemiesMemory[i].X < minXPosEnemies)
                    minXPosEnemies = radar.EnemiesMemory[i].X;
                if (radar.EnemiesMemory[i].X > maxXPosEnemies)
                    maxXPosEnemies = radar.EnemiesMemory[i].X;
            }
            // Declines when hemmed in, meaning the nearest enemies on the two sides are closer
            // than flatFootedDistance.
            if (Distance.X(closerEnemyPlusXPosition, farEnemyNegXposition) < flatFootedDistance)
                return false;
            Targetable closestEnemyToRun = GetValidTargetToRun(closerFriend);
            // With enemies on both sides inside twice avoidDistance, the character heads to the
            // friend unless within 0.2 of it; otherwise it walks directly away from the enemy it
            // flees.
            if (minXPosEnemies < controller.X && maxXPosEnemies > controller.X && Distance.X(minXPosEnemies, maxXPosEnemies) < avoidDistance * 2)
            {
                direction = closerFriend != null && Distance.X(controller, closerFriend) > 0.2f ? Mathf.Sign(closerFriend.X - controller.X) : 0f;
            }
            else
            {
                direction = closestEnemyToRun != null ? Mathf.Sign(controller.X - closestEnemyToRun.X) : 0;
            }

            bool canMove = controller.CanMoveTo(controller.X) || controller.HasBuff(EffectType.MindControl);
            var hero = controller as Hero;
            if(hero != null && hero.team != null)
            {
                // A hero outside its team range may move when heading back toward it, with x as
                // the lower bound and y as the upper.
                if(controller.X < hero.team.GetRangeToMovimentation.x && direction > 0 || controller.X > hero.team.GetRangeToMovimentation.y && direction < 0)
                {
                    canMove = true;
                }
            }

            // Requires the character's X to stay within maxDisplacementFromPosition of its team
            // member position.
            bool maybeNotTooFarAway = Distance.X(controller.X, hero.GetMemberPosition().x) < maxDisplacementFromPosition;

            // Every condition must hold, so a zero direction always declines, unlike the healer
            // variant, which can accept standing still.
            return closestEnemyToRun != null && canMove && Distance.X(closestEnemyToRun, controller) < avoidDistance && direction != 0 && CanMoveTowards(direction) && maybeNotTooFarAway;
        }
        return false;
    }
    Targetable GetValidTargetToRun(CharController closerFriend)
    {
        if (controller.CharType == CharType.Healer)
            return closerFriend.mind.GetValidTarget();
        else
            return controller.mind.GetValidTarget();
    }
    /// <summary>
    /// Healers anchor to Mounted, Melee or Pikeman friends, while other types also accept Healer
    /// friends. Both pick the nearest by Distance.X, keeping the first one on ties.
    /// </summary>
    CharController AssignCloserTanker()
    {
        if (controller.CharType == CharType.Healer)
            return HealerAssign();
        else
            return RangedAssign();
    }

    CharController HealerAssign()
    {
        CharController closer = null;
        for (int i = 0; i < controller.radar.FriendsMemory.Count; i++)
        {
            if (controller.radar.FriendsMemory[i].CharType == CharType.Mounted || controller.radar.FriendsMemory[i].CharType == CharType.Melee || controller.radar.FriendsMemory[i].CharType == CharType.Pikeman)
            {
                if (closer == null || Distance.X(controller, closer) > Distance.X(controller, controller.radar.FriendsMemory[i]))
                {
                    closer = controller.radar.FriendsMemory[i];
                }
            }

        }
        return closer;
    }

    CharController RangedAssign()
    {
        CharController closer = null;
        for (int i = 0; i < controller.radar.FriendsMemory.Count; i++)
        {
            if (controller.radar.FriendsMemory[i].CharType == CharType.Mounted || controller.radar.FriendsMemory[i].CharType == CharType.Melee || controller.radar.FriendsMemory[i].CharType == CharType.Pikeman || controller.radar.FriendsMemory[i].CharType == CharType.Healer)
            {
                if (closer == null || Distance.X(controller, closer) > Distance.X(controller, controller.radar.FriendsMemory[i]))
                {
                    closer = controller.radar.FriendsMemory[i];
                }
            }

        }
        return closer;
    }
}
