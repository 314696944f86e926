/*
 * Keeps a Hero at its team slot from GetMemberPosition, and Think claims control whenever the hero
 * has a team. Beyond 1 unit, Act walks fast toward the slot. Closer in, it adjusts only while the
 * team moves, there is no target, or the target has full life; in that case it walks slowly or
 * turns to the team's looking direction and eases the virtual z.
 */
using UnityEngine;

public class HoldPosition : ActionStep
{
    const float safeOffset = 0.03f;
    const float emergencyOffset = 1f;
    Vector3 direction;

    public override void Act()
    {
        Hero hero = controller as Hero;

        Vector2 memberPosition = hero.GetMemberPosition();
        float distance = Distance.X(memberPosition.x, hero.X);
        // A slot x of exactly 0 skips positioning; the hero just walks in the team's looking
        // direction, if that is set.
        if (memberPosition.x == 0)
        {
            if (hero.team.lookingDirection != 0)
            {
                hero.Walk(hero.team.lookingDirection, false, false);
            }

            return;
        }

        if (SkillEffectLayer.Instance != null && SkillEffectLayer.Instance.IsTargeting(hero.modelContainer.transform))
        {
            return;
        }

        if (distance > 1.0f)
        {
            // Speed is 0.5 + max(distance, 0.5), capped at 3; for example, distance 1.5 gives 2,
            // and distance 4 gives 3.
            float velocity = Mathf.Min(0.5f + Mathf.Max(distance, 0.5f), 3.0f);
            hero.Walk(memberPosition.x > hero.X ? 1 : -1, velocity, true, memberPosition.x, false);
        }
        else if (distance > safeOffset || hero.team.lookingDirection != 0)
        {
            // While the team stands still and the target is hurt, no repositioning or turning
            // happens here.
            if (hero.team.IsMoving || hero.mind.Target == null || hero.mind.Target.GetLifePercentage() == 1)
            {

                if (distance > safeOffset)
                {
                    // The cap is 2 here; any distance up to 0.5 gives speed 1.
                    float velocity = Mathf.Min(0.5f + Mathf.Max(distance, 0.5f), 2.0f);
                    hero.Walk(memberPosition.x > hero.X ? 1 : -1, velocity, true, memberPosition.x, false);
                }
                else if (!hero.motionController.IsMoving && hero.CurrentDirection != hero.team.lookingDirection && !hero.IsActing)
                {
                    hero.motionController.SetDirection((int)hero.team.lookingDirection, false);
                }

                if (hero._useFixedVirtualZ)
                {
                    hero.modelContainer.SetVirtualZ(hero.virtualZPosition);
                }
                else if (Distance.X(hero.modelContainer.VirtualZ, memberPosition.y) > 0)
                {
                    // Mathf.Lerp clamps its factor at 1, so the z never overshoots
                    // memberPosition.y.
                    hero.modelContainer.SetVirtualZ(Mathf.Lerp(hero.modelContainer.VirtualZ, memberPosition.y, (4f * hero.team.MaxVelocity) * Time.deltaTime));
                }
            }
        }

    }

    public override bool Think()
    {
        Hero hero = this.controller as Hero;
        return (hero.team != null);

    }
}
