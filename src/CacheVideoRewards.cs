/// <summary>
/// Holds the latest video-reward status as static values that only this class can set; Update
/// overwrites all four together, so readers always see the set stored by the last Update.
/// </summary>
public static class CacheVideoRewards
{
	public static int TotalGold				{ get; private set; }
	public static int TotalSilver				{ get; private set; }
	public static int GoldToCollect				{ get; private set; }
	public static int VideosWatchedMilestone 	{ get; private set; }

	public static void Update(int gold, int silver, int goldToCollect, int videosWatched)
	{
		TotalGold = gold;
		TotalSilver = silver;
		GoldToCollect = goldToCollect;
		VideosWatchedMilestone = videosWatched;
	}
}
