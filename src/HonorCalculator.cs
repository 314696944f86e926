/*
 * Estimates the honor reward for beating an enemy: an Elo-style win chance from the honor gap,
 * scaled by the player's K factor, then capped by the enemy's honor plus credit.
 */
using UnityEngine;

public class HonorCalculator : MonoBehaviour
{
    public static int GetBestPossibleResult(int enemyHonor, int enemyCredit)
    {
        int playerHonor = CachePVP.GetPlayerHonor();
        float honorDiff = enemyHonor - playerHonor;
        // Equal honor gives winChance 0.5, so the reward is half the K factor; a stronger enemy
        // lowers winChance and raises the reward.
        double winChance = 1f / (1f + Mathf.Pow(10f, (honorDiff/TBTable.Info.Constants.powDivisorForElo)));
        float kFactor = CachePVP.GetKFactorForHonor(playerHonor);
        float possibleHonorReward = (float)(kFactor * (1d - winChance));
        int winRewardRounded = Mathf.RoundToInt(possibleHonorReward);

        int maxPossibleHonorBonus = enemyHonor + enemyCredit;
        winRewardRounded = Mathf.Min(winRewardRounded, maxPossibleHonorBonus);

        return winRewardRounded;
    }
}
