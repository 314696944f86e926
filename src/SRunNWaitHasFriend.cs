/*
 * SmarterRunNWait variant that never claims control while a friend with the Tank role is
 * remembered. Otherwise it defers entirely to the base Think.
 */
using UnityEngine;

public class SRunNWaitHasFriend : SmarterRunNWait
{
    float runnwaitTimer;
    bool lazyHasNoTanker = true;

    public override bool Think()
    {
        // With no friends, or none with the Tank role, control falls through to the base logic.
        // The tank check runs on every call.
        if (controller.radar.HasFriends)
        {
            foreach (CharController c in controller.radar.FriendsMemory)
            {
                if (c.groupRole == CharFunction.Tank)
                {
                    return false;
                }

            }
        }
        return base.Think();
    }

    bool LazyHasNoTanker()
    {
        if (runnwaitTimer < Time.time)
        {
            lazyHasNoTanker = HasNoTanker();
            runnwaitTimer = Time.time + 0.4f;
        }

        return lazyHasNoTanker;
    }

    bool HasNoTanker()
    {
        foreach (CharController f in controller.radar.FriendsMemory)
        {
            if (f.groupRole == CharFunction.Tank)
            {
                return false;
            }
        }
        return true;
    }
}
