/*
 * Keeps the player's scroll inventory in the shared team info as one array entry per scroll name
 * and type pair, each holding a count and an expiry. Add creates or tops up entries, and
 * BuyScrollChest feeds it the Superior counts listed in a bazaar chest. Use spends one scroll and
 * sets a new expiry from the configured hours for its type. The active checks and TimePassed treat
 * a scroll as running while its TimePassed is positive, and the reads return neutral values when
 * the array is null.
 */
using System;
using System.Collections.Generic;

public static class CacheScrolls
{
	private static CompleteTeamInfo Info
	{
		get
		{
			return CentralCache.info;
		}
	}

	public static SchemaScroll[] OwnedScrolls {
		get {
			return Info.scrolls;
		}
	}

	public static void BuyScrollChest (BazaarAsset type)
	{
		// Each positive count in the chest entry is added as a Superior scroll; zero or negative
		// counts are skipped.
		SchemaTBTableBazaar.SchemaBazaarChests cosumableItemInfo = TBTable.Info.Bazaar.GetChestsInfo(type);
		
		if (cosumableItemInfo.scrollChangeName > 0)
		{
			CacheScrolls.Add(ScrollAsset.scrollChangeName, ScrollType.Superior, cosumableItemInfo.scrollChangeName);
		}
		if (cosumableItemInfo.scrollHeroDmg > 0)
		{
			CacheScrolls.Add(ScrollAsset.scrollHeroDmg, ScrollType.Superior, cosumableItemInfo.scrollHeroDmg);
		}
		if (cosumableItemInfo.scrollHeroHp > 0)
		{
			CacheScrolls.Add(ScrollAsset.scrollHeroHp, ScrollType.Superior, cosumableItemInfo.scrollHeroHp);
		}
		if (cosumableItemInfo.scrollHeroRecovery > 0)
		{
			CacheScrolls.Add(ScrollAsset.scrollHeroRecovery, ScrollType.Superior, cosumableItemInfo.scrollHeroRecovery);
		}
		if (cosumableItemInfo.scrollHeroXp > 0)
		{
			CacheScrolls.Add(ScrollAsset.scrollHeroXp, ScrollType.Superior, cosumableItemInfo.scrollHeroXp);
		}
		if (cosumableItemInfo.scrollPetXp > 0)
		{
			CacheScrolls.Add(ScrollAsset.scrollPetXp, ScrollType.Superior, cosumableItemInfo.scrollPetXp);
		}
		if (cosumableItemInfo.scrollRelocate > 0)
		{
			CacheScrolls.Add(ScrollAsset.scrollRelocate, ScrollType.Superior, cosumableItemInfo.scrollRelocate);
		}
		if (cosumableItemInfo.scrollResourceOutput > 0)
		{
			CacheScrolls.Add(ScrollAsset.scrollResourceOutput, ScrollType.Superior, cosumableItemInfo.scrollResourceOutput);
		}
		if (cosumableItemInfo.scrollRevealSurroundingArmies > 0)
		{
			CacheScrolls.Add(ScrollAsset.scrollRevealSurroundingArmies, ScrollType.Superior, cosumableItemInfo.scrollRevealSurroundingArmies);
		}
	}
	
	/// <summary>
	/// Sets the expiration time for all non-expired scrolls
	/// </summary>
	public static void SetExpirationTime(DateTime newExpirationTime)
	{
		if (Info.scrolls == null) {
			return;
		}
		foreach (SchemaScroll scroll in Info.scrolls) {
			// Only scrolls still running, with a positive TimePassed, are moved; expired ones keep
			// their old time.
			if (scroll.TimePassed.Ticks > 0) {

				// Random.Range with int arguments excludes the upper bound, so it yields 1 to 4
				// and the offset is 14, 18, 22 or 26 seconds past the given time.
				scroll.UpdateTime(newExpirationTime.AddSeconds(10 + (UnityEngine.Random.Range (1, 5) * 4)));
			}
		}
	}

	/// <summary>
	/// Add Scrolls of specific type.
	/// </summary>
	public static void Add (ScrollAsset name, ScrollType type, int count)
	{
		// A zero or negative count adds nothing and creates no entry.
		if (count <= 0) {
			return;
		}

		SchemaScroll scroll = null;

		// Three cases: with no array yet, a one-entry array is made; with no matching name and
		// type, a new entry is appended in a fresh array; with an existing match, its count is
		// raised in place. This keeps at most one entry per pair as long as every addition goes
		// through here.
		if (Info.scrolls == null ||
			Info.scrolls.Length == 0) {
			scroll = new SchemaScroll (name, type, count);
			Info.scrolls = new SchemaScroll[] { scroll };
		}
		else if (!Array.Exists(Info.scrolls,obj => obj.name == name && obj.type == type)) {
			List<SchemaScroll> list = new List<SchemaScroll>(Info.scrolls);
			scroll = new SchemaScroll (name, type, count);
			list.Add (scroll);
			Info.scrolls = list.ToArray();
		}
		else {
			scroll = Array.Find(Info.scrolls, obj => obj.name == name && obj.type == type);
			scroll.count += count;
		}
	}


	/// <summary>
	/// Returns the number of available Scrolls of specific type.
	/// </summary>
	/// <returns>The count.</returns>
	public static int ScrollCount (ScrollAsset name, ScrollType type)
	{
		if (Info.scrolls == null) {
			return 0;
		}

		SchemaScroll scroll = Array.Find(Info.scrolls, obj => obj.name == name && obj.type == type);
		return (scroll != null) ? scroll.count : 0;
	}


	/// <summary>
	/// Use specific Scroll (if available) and set its expiration time from the configured hours for its type.
	/// </summary>
	public static void Use (ScrollAsset name, ScrollType type)
	{
		if (Info.scrolls == null) {
			return;
		}
		
		SchemaScroll scroll = Array.Find(Info.scrolls, obj => obj.name == name && obj.type == type);
		// Nothing happens unless a matching entry holds at least one scroll.
		if (scroll != null && scroll.count > 0)
		{
			scroll.count--;
			// The expiry is computed from the corrected current time plus the hours for the type,
			// not from any previous expiry.
			scroll.UpdateTime(TimeUtil.GetCorrectedUTCNow().AddHours(GetHours(scroll.type)));
			AnalyticsManager.Instance.Logger.LogScrollUse(name, type);
		}
	}


	/// <summary>
	/// Indicates whether scroll is active or not (any one type of that scroll is available and not expired).
	/// </summary>
	public static bool IsActive (ScrollAsset name)
	{
		if (Info.scrolls == null) {
			return false;
		}

		// The scroll is active if either its Inferior or its Superior variant is running.
		return (IsActive (name, ScrollType.Inferior) || IsActive (name, ScrollType.Superior));
	}


	/// <summary>
	/// Indicates whether scroll of specific type is active or not (available and not expired).
	/// </summary>
	public static bool IsActive (ScrollAsset name, ScrollType type)
	{
		if (Info.scrolls == null) {
			return false;
		}

		SchemaScroll scroll = Array.Find(Info.scrolls, obj => obj.name == name && obj.type == type);
		if (scroll != null) {
			if (scroll.TimePassed.Ticks > 0) {
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// Returns for how long the scroll is being active.
	/// </summary>
	public static TimeSpan TimePassed (ScrollAsset name)
	{
		if (Info.scrolls == null) {
			return new TimeSpan(0);
		}

		// The Inferior variant is checked first, so its value is returned when both variants are
		// running.
		SchemaScroll scroll = Array.Find(Info.scrolls, obj => obj.name == name && obj.type == ScrollType.Inferior);
		if (scroll != null)
		{
			if (scroll.TimePassed.Ticks > 0) {
				return scroll.TimePassed;
			}
		}

		scroll = Array.Find(Info.scrolls, obj => obj.name == name && obj.type == ScrollType.Superior);
		if (scroll != null)
		{
			if (scroll.TimePassed.Ticks > 0) {
				return scroll.TimePassed;
			}
		}

		// Returns zero when neither variant is running.
		return new TimeSpan(0);
	}
	
	public static float EffectBonus (ScrollAsset type)
	{
		return TBTable.Info.Scrolls.GetScrollPercentage (type);
	}

	public static int GetHours (ScrollType type)
	{
		// Inferior uses the inferiorScroll hours from the daily reward extras; every other type
		// uses superiorScroll.
		return (type == ScrollType.Inferior) ? TBTable.Info.Bazaar.DailyRewardExtra.inferiorScroll : TBTable.Info.Bazaar.DailyRewardExtra.superiorScroll;
	}

	public static string GetName(ScrollAsset type)
	{
		switch(type)
		{
			case ScrollAsset.scrollHeroXp:
				return "Hero XP Boost";
			case ScrollAsset.scrollHeroHp:
				return "Hero HP Boost";
			case ScrollAsset.scrollHeroDmg:
				return "Hero Damage Boost";
			case ScrollAsset.scrollHeroRecovery:
				return "Hero Recovery Boost";
			case ScrollAsset.scrollRevealSurroundingArmies:
				return "Reveal Nearby Armies";
			case ScrollAsset.scrollResourceOutput:
				return "Production Boost";
			case ScrollAsset.scrollPetXp:
				return "Pet XP Boost";
			case ScrollAsset.scrollRelocate:
				return "Relocate Base";
			case ScrollAsset.scrollChangeName:
				return "Change Name";
		}

		// Assets without a case get the generic name.
		return "Scroll";
	}
}
