/*
 * Tank variant whose Think never asks to act.
 */
using UnityEngine;

public class TankCaseNoTanker : Tank
{
    public TankCaseNoTanker()
    {
    }

    public override bool Think()
    {
        return false;
    }
}
