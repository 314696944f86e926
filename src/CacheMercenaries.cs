using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Static cache of mercenaries for the current team. Owned ones live in
/// CentralCache.info.ownedMercenaries, the rest in _mercenaryList. _dirty stays true until
/// NotifyInfoLoaded runs.
/// </summary>
public class CacheMercenaries : MonoBehaviour
{
	private static SchemaMercenary[] _mercenaryList;
	
	private static bool _loading;
	
	private static bool _dirty = true;

	private static int _count;

	private static CompleteTeamInfo Info {
		get {
			return CentralCache.info;
		}
	}

	public static int MercenaryCount {
		get {
			// The higher of the two is used because AddMercenary raises _count even when it gets
			// no data. So the count can run ahead of the owned array.
			return Math.Max (_count, Info.ownedMercenaries.Length);
		}
	}

	/// <summary>
	/// Note: Prefer getting individual mercenaries through a clan member
	/// </summary>
	/// <value>The mercenary list.</value>
	public static SchemaMercenary[] MercenaryList {
		get {
			// Owned mercenaries come first, then the others. This throws if _mercenaryList is
			// still null, that is, before the first NotifyInfoLoaded.
			List<SchemaMercenary> list = new List<SchemaMercenary> (Info.ownedMercenaries);
			list.AddRange (_mercenaryList);
			return list.ToArray ();
		}
	}

	public static string GetHiredMercenaryId {
		get {
			return Info.mercenaryId;
		}
	}

	public static string GetDefenseMercenaryId {
		get {
			return Info.defenseMercenaryId;
		}
	}

	public static void DismissMercenary ()
	{
		Info.mercenaryId = string.Empty;
		Info.mercenaryInformation = null;
	}

	public static void DismissDefenseMercenary ()
	{
		Info.defenseMercenaryId = string.Empty;
	}

	public static void SetMercenaryHired(SchemaMercenary mercInfo)
	{
		if (Info != null && mercInfo != null)
		{
			// Hiring the one already hired returns early, so mercenaryInformation is left
			// untouched.
			if (mercInfo._id.Equals(Info.mercenaryId))
			{
				return;
			}
			Info.mercenaryId = mercInfo._id;
			Info.mercenaryInformation = mercInfo.charInfo;
		} 
		else if (Info != null)
		{
			// This branch runs when no mercenary is given, so the hire is cleared.
			Info.mercenaryId = string.Empty;
			Info.mercenaryInformation = null;
		}
	}

	public static void SetDefenseMercenaryHired(SchemaMercenary mercInfo)
	{
		if (Info != null && mercInfo != null)
		{
			if (mercInfo._id.Equals(Info.defenseMercenaryId))
			{
				return;
			}
			Info.defenseMercenaryId = mercInfo._id;
		} 
		else if (Info != null)
		{
			Info.defenseMercenaryId = string.Empty;
		}
	}

	public static CharInformation GetHiredMercenaryInfo()
	{
		return Info.mercenaryInformation;
	}

	/// <summary>
	/// Returns the full info of the hired mercenary.
	/// </summary>
	public static SchemaMercenary GetHiredMercenarySourceInfo()
	{
		// Returns null when the hired id is not among the owned mercenaries, for example after it
		// died or was dismissed.
		return Array.Find(Info.ownedMercenaries,(SchemaMercenary merc) => merc._id == Info.mercenaryId);
	}

	public static void SetHiredMercenaryLife (float lifeRatio)
	{
		if (Info.mercenaryInformation != null) {
			Info.mercenaryInformation.lifePercentage = lifeRatio;
			// A life ratio of zero or less counts as death. The mercenary is taken off defence if
			// it was there, removed from the owned list, and then unhired.
			if (lifeRatio <= 0.0f) {
				// This check must come before mercenaryId is cleared below, or the comparison
				// would have nothing to match.
				if (GetDefenseMercenaryId.Equals (Info.mercenaryId)) {
					DismissDefenseMercenary ();
				}
				Info.ownedMercenaries = Info.ownedMercenaries.Where (mercenary => mercenary._id != Info.mercenaryId).ToArray ();
				Info.mercenaryId = string.Empty;
				Info.mercenaryInformation = null;
			}
		}
	}

	/// <summary>
	/// Waits for mercenaries list.
	/// Performs an initial request to the server to prepare the cache of mercenaries.
	/// </summary>
	/// <remarks>
	/// Note: This call is blocking (it will dispatch a request if needed and wait for the answer);
	/// Shouldn't be called outside of a coroutine.
	/// </remarks>
	public static IEnumerator ForceInitialLoad ()
	{
		MercenaryListRequest request = new MercenaryListRequest();
		RequestQueue.Instance.Add (request);
		
		yield return RequestQueue.Instance.StartCoroutine(request.WaitForCompletion());
	}
	
	/// <summary>
	/// Waits for mercenaries list.
	/// If the cached information of the mercenaries is outdated, it will wait for an updated request
	/// to preform.
	/// </summary>
	/// <remarks>
	/// Note: This call is blocking (it will dispatch a request if needed and wait for the answer);
	/// Should always be called on a coroutine.
	/// </remarks>
	public static IEnumerator WaitForMercenariesList (MonoBehaviour mb)
	{
		// A clean cache returns at once. Only the first caller starts a request; later callers
		// wait for NotifyInfoLoaded to clear _dirty.
		if (!_dirty) {
			yield break;
		}
		
		if (_loading) {
			// Waiters poll _dirty, not _loading, so they keep waiting until the list has actually
			// been loaded.
			while (_dirty) {
				yield return null;
			}
		}
		else {
			_loading = true;
			yield return mb.StartCoroutine(ForceInitialLoad());
			_loading = false;
		}
	}

	public static void SetDirty ()
	{
		_dirty = true;
	}

	public static bool IsDirty {
		get {
			return _dirty;
		}
	}
	
	/// <summary>
	/// Notifies the mercenaries list has been loaded.
	/// Shouldn't be called outside of the mercenaries list request!
	/// </summary>
	public static void NotifyInfoLoaded(SchemaMercenary[] newInfo)
	{
		List<SchemaMercenary> ogi = new List<SchemaMercenary>();
		List<SchemaMercenary> hsi = new List<SchemaMercenary>();
		
		// _count is rebuilt from scratch, which drops any increments made by AddMercenary before
		// the reload.
		_count = 0;

		foreach (SchemaMercenary mercenary in newInfo) {
			if (mercenary.owned)
			{
				ogi.Add(mercenary);
				_count++;
			}
			else 
			{
				hsi.Add(mercenary);
			}
		}
		
		Info.ownedMercenaries = ogi.ToArray();
		_mercenaryList = hsi.ToArray();
		
		_dirty = false;
	}

	public static void AddMercenary (SchemaMercenary info)
	{
		// The count goes up before the null check, so a null argument still counts as one more
		// mercenary.
		_count++;

		if (info == null) {
			return;
		}

		List<SchemaMercenary> ogi = new List<SchemaMercenary>(Info.ownedMercenaries);
		
		ogi.Add (info);
		Info.ownedMercenaries = ogi.ToArray ();
		if (_mercenaryList != null) {
			ogi.Clear();
			ogi.AddRange (_mercenaryList);
			// A mercenary that is now owned is removed from the non-owned list, so it never
			// appears twice in MercenaryList.
			ogi.RemoveAll (obj => obj._id == info._id);
			_mercenaryList = ogi.ToArray ();
		}
	}

	public static CharType[] GetMercenaryTypes ()
	{
		// Returns null, not an empty array, while the list has not been loaded.
		if (_dirty) {
			return null;
		}
		List<CharType> types = new List<CharType> ();

		SchemaMercenary[] mercs = MercenaryList;
		for (int i = 0; i < mercs.Length; i++) {
			if (!types.Contains (mercs [i].charInfo.charType)) {
				types.Add (mercs [i].charInfo.charType);
			}
		}

		return types.ToArray ();
	}
	
	public static bool HasMercenary (string id)
	{
		return Array.Exists(Info.ownedMercenaries, obj => obj._id == id);
	}
	
}
