/*
 * Caches the player's battle log of attackers in a static array, where a null array means dirty
 * and a non-null one means loaded. WaitForMercenariesList starts a single load through the request
 * queue and lets concurrent callers wait on it, while the array itself is filled by
 * NotifyInfoLoaded. GetAttackers hands out filtered copies, and UpdateCache marks entries avenged
 * in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public static class CacheAttackers
{
	/// <summary>
	/// Null until NotifyInfoLoaded stores a list; SetDirty puts it back to null.
	/// </summary>
	private static SchemaAttackers[] _attackersList = null;

	private static CompleteTeamInfo Info
	{
		get
		{
			return CentralCache.info;
		}
	}

	public static bool IsDirty
	{
		get
		{
			return (_attackersList == null);
		}
	}

	private static bool _loading = false;
	
	public static void SetDirty()
	{
		_attackersList = null;
	}

	public static IEnumerator ForceInitialLoad()
	{
		BattleLogRequest request = new BattleLogRequest();
		RequestQueue.Instance.Add(request);
		yield return RequestQueue.Instance.StartCoroutine(request.WaitForCompletion());
	}
	
	public static IEnumerator WaitForMercenariesList(MonoBehaviour mb)
	{
		
		if (IsDirty == false)
			yield break;
		
		// A load is already running elsewhere, so this caller polls each frame until the list
		// arrives instead of starting a second request.
		if (_loading == true)
		{
			while (IsDirty == true)
				yield return null;
			
		}
		else
		{
			_loading = true;
			
			// _loading is cleared once the request coroutine finishes; the list itself is set only
			// when NotifyInfoLoaded runs.
			yield return mb.StartCoroutine(ForceInitialLoad());
			
			_loading = false;
		}
	}
	
	public static void NotifyInfoLoaded( SchemaAttackers[] newInfo )
	{
		_attackersList = newInfo;
	}

	public static SchemaAttackers[] GetAttackers( )
	{
		SchemaAttackers[] schemaAttackers = _attackersList;
		if (schemaAttackers != null)
		{
			// A shallow copy, so removing invalid entries leaves the cached array intact while the
			// entry objects stay shared with the cache. For example, five cached entries with one
			// lacking a team return four.
			List<SchemaAttackers> attackers = new List<SchemaAttackers>(schemaAttackers.Clone() as SchemaAttackers[]);
			attackers.RemoveAll(obj => CanRemoveSchema(obj));
			return attackers.ToArray();
		}

		return new SchemaAttackers[0];
	}

	private static SchemaAttackers[] Test()
	{
		TextAsset asset = AssetBundleManager.Instance.LoadedBundle.Load("attackers", typeof(TextAsset)) as TextAsset;
		return JsonReader.Deserialize<SchemaAttackers[]>(asset.ToString());
	}

	private static bool CanRemoveSchema(SchemaAttackers schema)
	{
		return schema == null ||
			   IsInvalid(schema.attackerId) ||
			   IsInvalid(schema.attackerName) ||
			   IsInvalid(schema.startedDate) ||
				IsInvalid(schema.startedDate) ||
				schema.gainedHonor == null ||
				schema.attackerTeam == null ||
				schema.attackerTeam.Length == 0 ||
				schema.attackerCastleCoords == null ||
				schema.attackerCastleCoords.Length != 2;
	}

	private static bool IsInvalid(string str)
	{
		return str == null || str == string.Empty;
	}
	
	public static int GetLogCount()
	{
		if (CentralCache.HasLoaded())
		{
			return CacheAttackers.Info.attacksCount;
		}
		return 0;
	}
	
	public static void RessetLogCount()
	{
		// The server reset is queued only when there is something to reset, but the local count is
		// zeroed either way.
		if (GetLogCount() > 0)
			RequestQueue.Instance.Add(new ResetAttackCountRequest());
		CacheAttackers.Info.attacksCount = 0;
	}
	
	public static void UpdateCache(string attackId)
	{
		if (_attackersList != null)
		{
			// Changes the shared entry object, so arrays already returned by GetAttackers see the
			// avenged flag too.
			foreach (SchemaAttackers schema in _attackersList)
			{
				if (schema.PlayerCanRevenge && schema._id == attackId)
				{
					schema.avenged = true;
					break;
				}
			}
		}
	}
};
