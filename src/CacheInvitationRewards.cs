/*
 * Tracks the friends who accepted invitations and which invitation reward comes next. UpdateReward
 * turns collected prize ids into indices and passes them, with the friend count, to the friend
 * table. The table works out the next reward and whether one is available, and the result is
 * pushed to the registered listeners.
 */
using System;
using System.Collections.Generic;

public static class CacheInvitationRewards
{
    private static Action<bool> _notificationListeners;

    public static RankingInfo[] FriendsInfo { get; private set; }

    public static int InvitationsCount
    {
        get { return FriendsInfo == null ? 0 : FriendsInfo.Length; }
    }

    public static int NextReward { get; private set; }

    public static bool IsRewardAvailable { get; private set; }

    public static bool IsDirty { get; private set; }

    public static void SetDirty()
    {
        IsDirty = true;
    }

    public static void SetFriendsInfo(RankingInfo[] friendsInfo)
    {
        FriendsInfo = friendsInfo;
    }

    public static void CollectReward()
    {
        UpdateRewardFromTable(null);
    }

    public static void UpdateReward(string[] collectedPrizes)
    {
        List<int> collectedIndices = new List<int>();

        if (collectedPrizes != null)
        {
            foreach (string collectedPrize in collectedPrizes)
            {
                // Only the last character of each prize id is read as its index, so each id must
                // end in a single digit 0–9, or int.Parse throws.
                int index = int.Parse(collectedPrize.Substring(collectedPrize.Length - 1));
                collectedIndices.Add(index);
            }
        }

        UpdateRewardFromTable(collectedIndices);
    }

    private static void UpdateRewardFromTable(List<int> collectedIndices)
    {
        bool allGet = false;
        // The table fills allGet through the ref argument; that value becomes reward availability
        // and is sent to listeners.
        NextReward = TBTable.Info.Friend.GetRewardFromInvitations(collectedIndices, InvitationsCount, ref allGet);
        IsRewardAvailable = allGet; 
        IsDirty = false;

        if (_notificationListeners != null)
        {
            _notificationListeners(IsRewardAvailable);
        }
    }

    public static void AddNotificationListener(Action<bool> listener)
    {
        _notificationListeners += listener;
    }

    public static void RemoveNotificationListener(Action<bool> listener)
    {
        _notificationListeners -= listener;
    }
}
