/*
 * Guild settings from the table: member caps, vault levels set by credit thresholds, and season
 * gold per rank.
 */
using System;

public class SchemaTBTableGuild
{
	public GuildConstants Constants;
	public GuildVaultLevel[] VaultLevel;
	public SeasonRanks Season;

	public int TotalMembers
	{
		get { return Constants.maxLeaders + Constants.maxGuardians + Constants.maxOrdinaries; }
	}

	/// <summary>
	/// Each nextLevel is the number of credits needed to leave that level. With thresholds 100,
	/// 300, 600 and a fourth entry, 250 credits gives level 2, and 600 or more gives the top level,
	/// 4. The last entry's threshold is never read, and the array needs at least two entries.
	/// </summary>
	public int GetGuildVaultLevel(int credits)
	{
		if (credits >= VaultLevel[VaultLevel.Length - 2].nextLevel)
		{
			return VaultLevel.Length;
		}

		return Math.Max(1, Array.FindIndex(VaultLevel, (obj) => credits < obj.nextLevel) + 1);
	}

	public float GetGuildVaultLevelRatio(int credits)
	{
		if (credits >= VaultLevel[VaultLevel.Length - 2].nextLevel)
		{
			return 1f;
		}

		int index = Array.FindIndex(VaultLevel, (obj) => credits < obj.nextLevel);
		int previousIndex = index - 1;
		float nextHonor = VaultLevel[index].nextLevel;
		float previousHonor = previousIndex < 0 ? 0 : VaultLevel[previousIndex].nextLevel;
		// Progress from the previous threshold (0 before the first) to the next one: 250 credits
		// between 100 and 300 gives 0.75.
		return UnityEngine.Mathf.Clamp01(UnityEngine.Mathf.InverseLerp(previousHonor, nextHonor, credits));
	}

	public class GuildHonorRank
	{
		public float percentage;
	}

	public class GuildConstants
	{
		public int guildCostInSilver;
		public int maxGuardians;
		public int maxLeaders;
		public int maxNameGuildLength;
		public int maxOrdinaries;
		public int minLevelGuildLeader;
	}

	public class GuildVaultLevel
	{
		public int nextLevel;
	}

	public class MemberRank
	{
		public int gold;
	}

	public class GuildRank
	{
		public MemberRank MemberRank1;
		public MemberRank MemberRank2;
		public MemberRank MemberRank3;
		public MemberRank MemberRank4;
		public MemberRank MemberRank5;

		public int TotalGold
		{
			get
			{
				// Reads all five member ranks, so each must be present.
				return MemberRank1.gold + MemberRank2.gold + MemberRank3.gold + MemberRank4.gold + MemberRank5.gold;
			}
		}
	}


	public class SeasonRanks
	{
		public GuildRank GuildRank1;
		public GuildRank GuildRank2;
		public GuildRank GuildRank3;
	}
}
