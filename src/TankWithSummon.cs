/*
 * Tank variant whose Think always returns false, so it never runs.
 */
using UnityEngine;

public class TankWithSummon : Tank
{
    public TankWithSummon()
    {
    }

    public override bool Think()
    {
        return false;
    }
}
