/*
 * Turns a fractional critical chance into a weighted true/false draw, rebuilding the generator
 * only when the whole-number percentage changes.
 */
using UnityEngine;


public class CriticalController
{
    private PredictableRandom<bool> random;
    private bool[] values = { true, false };
    private int currentChance = -1;

    public CriticalController()
    {
        random = null;
        currentChance = -1;
    }

    public bool Get(float floatChance)
    {
        // The cast truncates, so 0.257 gives 25, weighting true 25 and false 75.
        int chance = (int)(floatChance * 100);
        chance = Mathf.Clamp(chance, 0, 100);
        // The starting value of -1 forces a build on the first call.
        if (currentChance != chance)
        {
            random = new PredictableRandom<bool>(
                values, new int[] { chance, 100 - chance }
            );
            currentChance = chance;
        }
        return random.GetRandom();
    }
}
