using System;
using UnityEngine;

/// <summary>
/// Cache that provides quick facilities for accessing Peace Treaties information.
/// </summary>
public static class CachePeaceTreaties
{
	/// <summary>
	/// Possible types of Peace Treaties.
	/// </summary>
	public enum PeaceTreatyType
	{
		Short = 0,
		Average = 1,
		Long = 2,
		Defeated = 3
	}

	/// <summary>
	/// Holds in the number of seconds in an hour.
	/// </summary>
	private const int _hoursToSeconds = 3600;

	/// <summary>
	/// Determines if the cache is dirty or not.
	/// </summary>
	public static bool IsDirty { get; set; }

	/// <summary>
	/// Sets the cache to be dirty.
	/// </summary>
	public static void SetDirty()
	{
		IsDirty = true;
	}

	/// <summary>
	/// Gets the complete team info held by the central cache.
	/// </summary>
	private static CompleteTeamInfo Info
	{
		get
		{
			return CentralCache.info;
		}
	}

	/// <summary>
	/// Returns how long the Peace Treaty should last in seconds.
	/// </summary>
	/// <param name="peaceTreatyType">The type of Peace Treaty.</param>
	/// <returns>How long the Peace Treaty should last.</returns>
	public static int GetPeaceTreatyDurationInSeconds(PeaceTreatyType peaceTreatyType)
	{
		SchemaPeaceTreaty peaceTreaty = TBTable.Info.PeaceTreaty.GetPeaceTreaty(peaceTreatyType);
		return peaceTreaty.timeInHours * _hoursToSeconds;
	}

	/// <summary>
	/// Returns how long the cooldown of the Peace Treaty should last in seconds.
	/// </summary>
	/// <param name="peaceTreatyType">The type of Peace Treaty.</param>
	/// <returns>How long the cooldown should last.</returns>
	public static int GetPeaceTreatyCooldownInSeconds(PeaceTreatyType peaceTreatyType)
	{
		SchemaPeaceTreaty peaceTreaty = TBTable.Info.PeaceTreaty.GetPeaceTreaty(peaceTreatyType);
		return peaceTreaty.cooldownInHours * _hoursToSeconds;
	}

	/// <summary>
	/// Returns the cost in gold to purchase the Peace Treaty.
	/// </summary>
	/// <param name="peaceTreatyType">The type of Peace Treaty.</param>
	/// <returns>How much it costs to purchase the Peace Treaty.</returns>
	public static int GetPeaceTreatyGoldCost(PeaceTreatyType peaceTreatyType)
	{
		SchemaPeaceTreaty peaceTreaty = TBTable.Info.PeaceTreaty.GetPeaceTreaty(peaceTreatyType);
		return peaceTreaty.costInGold;
	}

	/// <summary>
	/// Returns the number of seconds until the Peace Treaty runs out.
	/// </summary>
	/// <param name="peaceTreatyType">The type of Peace Treaty.</param>
	/// <returns>The number of seconds until the Peace Treaty runs out.</returns>
	public static int GetPeaceTreatyRemainingSecondsToExpire(PeaceTreatyType peaceTreatyType)
	{
		SchemaPurchasedPeaceTreaty purchasedPeaceTreaty;
		// Each treaty type has its own start time; expiry is that start plus the type's duration.
		if (Info.peaceTreaty != null && Info.peaceTreaty.currentTreaties.TryGetValue(peaceTreatyType, out purchasedPeaceTreaty))
		{
			DateTime expiration = TimeUtil.ParseToDateTime(purchasedPeaceTreaty.started).AddSeconds(GetPeaceTreatyDurationInSeconds(peaceTreatyType));
			TimeSpan remainingTime = expiration - TimeUtil.GetCorrectedUTCNow();
			if (remainingTime.TotalSeconds > 0)
			{
				return (int)remainingTime.TotalSeconds;
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns the number of seconds until the cooldown for a given Peace Treaty runs out.
	/// </summary>
	/// <param name="peaceTreatyType">The type of Peace Treaty.</param>
	/// <returns>The number of seconds until the cooldown runs out.</returns>
	public static int GetPeaceTreatyCooldownRemainingSecondsToExpire(PeaceTreatyType peaceTreatyType)
	{
		SchemaPurchasedPeaceTreaty purchasedPeaceTreaty;
		// Unlike the method above, this does not check peaceTreaty for null.
		if (Info.peaceTreaty.currentTreaties.TryGetValue(peaceTreatyType, out purchasedPeaceTreaty))
		{
			// The cooldown is counted from the same start time as the treaty, not from when the
			// treaty expires.
			DateTime expiration = TimeUtil.ParseToDateTime(purchasedPeaceTreaty.started).AddSeconds(GetPeaceTreatyCooldownInSeconds(peaceTreatyType));
			TimeSpan remainingTime = expiration - TimeUtil.GetCorrectedUTCNow();
			if (remainingTime.TotalSeconds > 0)
			{
				return (int)remainingTime.TotalSeconds;
			}
		}

		return 0;
	}

	/// <summary>
	/// Returns the number of seconds until all of the Peace Treaties run out.
	/// </summary>
	/// <returns>The MAX number of seconds until all the Peace Treaties run out.</returns>
	public static int GetPeaceTreatyRemainingSeconds()
	{
		DateTime now = TimeUtil.GetCorrectedUTCNow();
		// The overall expiration is shared by all types, so this returns the time left on the
		// combined peace.
		if (Info.peaceTreaty != null && now < Info.peaceTreaty.expiration)
		{
			TimeSpan remainingTime = Info.peaceTreaty.expiration - now;
			if (remainingTime.TotalSeconds > 0)
			{
				return (int)remainingTime.TotalSeconds;
			}
		}
		return 0;
	}

	/// <summary>
	/// Breaks the Peace Treaty time.
	/// </summary>
	public static void BreakPeaceTreaty()
	{
		// Setting MinValue makes every "now < expiration" check fail, so peace counts as over.
		Info.peaceTreaty.expiration = DateTime.MinValue;
	}

	/// <summary>
	/// Adds the Peace Treaty time.
	/// </summary>
	/// <remarks>
	/// Allows both negative and positive values.
	/// </remarks>
	/// <param name="seconds">The time to add in seconds.</param>
	public static void AddPeaceTreatyRemainingSeconds(int seconds)
	{
		DateTime now = TimeUtil.GetCorrectedUTCNow();
		// Active peace is extended from its current end; expired peace starts again from now. A
		// negative value may move the expiration into the past.
		if (now < Info.peaceTreaty.expiration)
		{
			Info.peaceTreaty.expiration = Info.peaceTreaty.expiration.AddSeconds(seconds);
		}
		else
		{
			Info.peaceTreaty.expiration = now.AddSeconds(seconds);
		}
	}

	public static void SetPeaceTreatyOnCooldown(PeaceTreatyType ptt)
	{
		// Each type may appear only once; a second purchase while on cooldown is refused and
		// logged.
		if (!Info.peaceTreaty.currentTreaties.ContainsKey(ptt))
		{
			SchemaPurchasedPeaceTreaty spt = new SchemaPurchasedPeaceTreaty();
			spt.started = TimeUtil.DateTimeServerString(TimeUtil.GetCorrectedUTCNow());

			Info.peaceTreaty.currentTreaties.Add(ptt, spt);
		}
		else
		{
			Debug.LogError("Already on cooldown");
		}
	}
}
