/*
 * Works out the gold shown or granted for friend invitations across five tiered prizes, each tier
 * needing a number of invited friends. GetRewardFromInvitations finds the highest tier the
 * invitation count reaches. It then either sums the gold of reached tiers not yet collected and
 * sets isAvailable, or reports the gold of the next tier.
 */
using System;
using System.Collections.Generic;

public class SchemaTBTableFriend
{
    public CollectPrizes Prizes;
    private int MAX_PRIZES = 5;

    /// <summary>
    /// Example with thresholds 1, 3, 5, 10, 20 and 4 invitations: tier 2 is reached. Collected [1]
    /// gives Prize2's gold with isAvailable true; collected [1, 2] gives Prize3's gold with
    /// isAvailable false.
    /// </summary>
    public int GetRewardFromInvitations(List<int> collectedIndices, int invitations, ref bool isAvailable)
    {
        int reward = 0;
        int highestIndexAvailable = this.GetHighestIndexAvailable(invitations);

        isAvailable = false;

        if (collectedIndices == null)
        {
            reward = this.GetNextRewardNotAvailable(highestIndexAvailable);
        }
        else
        {
            // Sorts the caller's list in place; both the gap check and the last-index read rely on
            // that order.
            collectedIndices.Sort();
            int lastCollectedIndex = collectedIndices.Count > 0 ? collectedIndices[collectedIndices.Count - 1] : 0;

            // A claim is possible when the collected indices have a gap, or when a reached tier
            // lies above the last collected one.
            if (this.HasUncollectedPrizes(collectedIndices) || ((lastCollectedIndex < highestIndexAvailable) && invitations > 0))
            {
                isAvailable = true;

                Prize prize = null;
                for (int i = 1; i <= highestIndexAvailable; i++)
                {
                    if (!collectedIndices.Contains(i))
                    {
                        prize = this.GetPrizeInfo(i);
                        reward = reward + prize.gold;
                    }
                }
            }
            else
            {
                // With no invitations, the preview is Prize1's gold.
                reward = this.GetNextRewardNotAvailable(invitations == 0 ? 0 : highestIndexAvailable);
            }
        }

        return reward;
    }

    private int GetNextRewardNotAvailable(int highestIndex)
    {
        int reward = 0;
        Prize prize = null;

        int nextPrize = highestIndex + 1;
        // Beyond the fifth tier there is nothing further, so the reward is 0.
        if (nextPrize <= this.MAX_PRIZES)
        {
            prize = GetPrizeInfo(nextPrize);
            reward = prize.gold;
        }

        return reward;
    }

    private int GetHighestIndexAvailable(int invitations)
    {
        // Defaults to tier 1 even when the count is below every threshold.
        int highestIndex = 1;
        Prize prize = null;

        for (int i = MAX_PRIZES; i >= 1; i--)
        {
            prize = this.GetPrizeInfo(i);
            if (invitations >= prize.friends)
            {
                highestIndex = i;
                break;
            }
        }

        return highestIndex;
    }

    private Prize GetPrizeInfo(int index)
    {
        Prize prize = null;

        switch (index)
        {
            case 1: prize = this.Prizes.Prize1; break;
            case 2: prize = this.Prizes.Prize2; break;
            case 3: prize = this.Prizes.Prize3; break;
            case 4: prize = this.Prizes.Prize4; break;
            case 5: prize = this.Prizes.Prize5; break;
            default: break;
        }

        return prize;
    }

    private bool HasUncollectedPrizes(List<int> collectedIndices)
    {
        bool hasUncollectedPrizes = false;
        int i = 1;
        foreach (int collectedIndex in collectedIndices)
        {
            // Sorted indices must read 1, 2, 3 and so on: [1, 3] stops at 3 and reports a gap,
            // while an empty list reports none.
            if (collectedIndex != i)
            {
                hasUncollectedPrizes = true;
                break;
            }

            i++;
        }
        
        return hasUncollectedPrizes;
    }

    public class Prize{
        public int friends;
        public int gold;
    }

    public class CollectPrizes{
        public Prize Prize1;
        public Prize Prize2;
        public Prize Prize3;
        public Prize Prize4;
        public Prize Prize5;
    }
}
