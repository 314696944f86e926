/*
 * Keeps a Hero at its team slot while the team moves, right after a team position change, or when
 * the hero has drifted far. Think reads the slot from GetMemberPosition and stores the direction,
 * distance, speed-up flag and target y in fields. Act uses the values Think last stored to walk
 * and to ease the virtual z toward the slot.
 */
using UnityEngine;

public class HiPriorityHoldPosition : ActionStep
{
    public bool useChangePosition = true;
    const float recentTeamChangePositionTimer = 1.0f;
    bool recentSpin = false;
    const float safeOffset = 0.08f;
    const float movementOffset = 0.1f;
    const float emergencyOffset = 0.5f;
    const float targetEmergencyOffset = 1.7f;
    const float speedIncrease = 1.25f;
    float _directionToMove;
    bool _speedUP;
    float _distance;
    float _targetY;

    public override bool Think()
    {
        // The controller must be a Hero; otherwise the cast yields null and the next line throws.
        Hero hero = controller as Hero;

        if (hero.team != null)
        {
            Vector2 memberPosition = hero.GetMemberPosition();
            float targetX = memberPosition.x;
            _targetY = memberPosition.y;
            float directionToMove = Mathf.Sign(targetX - hero.X);

            // recentSpin still holds the previous call's value here. When it is set and the team
            // is moving, the target is pushed 0.4 further along the direction to it; for example,
            // slot 2 with the hero at 1 becomes 2.4.
            if (hero.team.IsMoving && recentSpin)
            {
                targetX += directionToMove * 0.4f;
                directionToMove = Mathf.Sign(targetX - hero.X);
            }

            _distance = Distance.X(targetX, hero.X);

            // recentSpin stays true for one second after team.lastTouchTime, and only when
            // useChangePosition is set.
            recentSpin = (recentTeamChangePositionTimer > Time.time - hero.team.lastTouchTime) && useChangePosition;
            _speedUP = recentSpin;

            _directionToMove = directionToMove;

            // Within 0.08 of the slot nothing is needed.
            if (_distance < safeOffset)
            {
                return false;
            }
            else if (_distance < movementOffset)
            {
                if (hero.team.CurrentDirection > 0 && directionToMove > 0)
                {
                    _directionToMove = 0;
                }
                else if (hero.team.CurrentDirection < 0 && directionToMove < 0)
                {
                    _directionToMove = 0;
                }

            }
            else if (_distance > emergencyOffset)
            {
                _speedUP = true;
            }
            // Claims control while the team moves, after a recent spin, or when the hero is
            // farther than 1.7 from the slot.
            return (hero.team.IsMoving || recentSpin || _distance > targetEmergencyOffset);
        }
        return false;
    }



    public override void Act()
    {
        Hero hero = controller as Hero;

        // While a skill effect is targeting this hero's model, the hero is not moved.
        if (SkillEffectLayer.Instance != null && SkillEffectLayer.Instance.IsTargeting(hero.modelContainer.transform))
        {
            return;
        }

        UpdateVirtualZ(_targetY, hero);

        float velocity = 1;

        if (_speedUP)
        {
            float terrainMultiplier = 1;
            if (hero.motionController.MovementTerrainMultiplier < 1)
            {
                // On slow terrain with multiplier m below 1, speed is scaled by 2 - m; for
                // example, 0.6 gives 1.4.
                terrainMultiplier = 2 - hero.motionController.MovementTerrainMultiplier;
            }
            // For example, distance 2 gives 0.5 + 2.5 = 3, and distance 0.2 gives 0.5 + 0.5 = 1.
            velocity = Mathf.Min(0.5f + Mathf.Max(_distance * speedIncrease, 0.5f), 3f);
            velocity *= terrainMultiplier;
        }

        hero.Walk(_directionToMove, velocity, true, hero.GetMemberPosition().x, true);
    }

    protected void UpdateVirtualZ(float targetY, Hero hero)
    {

        if (hero._useFixedVirtualZ)
        {
            hero.modelContainer.SetVirtualZ(hero.virtualZPosition);
        }
        else if (Distance.X(hero.modelContainer.VirtualZ, targetY) > 0)
        {
            // Mathf.Lerp clamps its factor at 1, so a large 4 * MaxVelocity * deltaTime lands the
            // z directly on the target.
            float newZ = Mathf.Lerp(hero.modelContainer.VirtualZ, targetY, (4f * hero.team.MaxVelocity) * Time.deltaTime);
            hero.modelContainer.SetVirtualZ(newZ);
        }
    }

}
