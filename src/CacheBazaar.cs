/*
 * Keeps the player's owned bazaar chests in memory, with the static CacheBazaar wrapping one
 * CompleteBazaarInfo that holds the chest list. SetInfo replaces Info wholesale after a load,
 * AddChest creates it on demand, and guild vault gifts arrive through SetGuildVaults as
 * CacheGuildVaultChest entries. Queries filter the list by BazaarAsset type, and vault chests are
 * further grouped by level and gift reason.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CompleteBazaarInfo
{
	/// <summary>
	/// Null until a list is passed in or the first chest is added; the query methods treat null as
	/// owning no chests.
	/// </summary>
	List<CacheBazaarChest> _chestsOwned = null;

	public CompleteBazaarInfo()
	{
		_chestsOwned = null;
	}

	public CompleteBazaarInfo(List<CacheBazaarChest> chestsOwned)
	{
		_chestsOwned = chestsOwned;
	}

	/// <summary>
	/// Returns null rather than an empty list when the type has no chests, so callers must check
	/// for null.
	/// </summary>
	public List<CacheBazaarChest> GetChestsFromType(BazaarAsset chestType)
	{
		List<CacheBazaarChest> ownedInType = null;

		if (_chestsOwned != null &&
		    _chestsOwned.Count > 0)
		{
			List<CacheBazaarChest> result = _chestsOwned.FindAll(chest =>
			                                                     {
				return (chest.Type == chestType);

			                                                     });
			if (result != null &&
			    result.Count > 0)
			{
				ownedInType = result;
			}
		}

		return ownedInType;
	}

	/// <summary>
	/// BazaarAsset.Invalid, the default, means all types: GetChestsCount() counts the whole list,
	/// while GetChestsCount(x) counts only chests of type x.
	/// </summary>
	public int GetChestsCount(BazaarAsset chestType = BazaarAsset.Invalid)
	{
		int count = 0;

		if (chestType != BazaarAsset.Invalid)
		{
			List<CacheBazaarChest> ownedInType = GetChestsFromType(chestType);
			if (ownedInType != null)
			{
				count = ownedInType.Count;
			}
		}
		else
		{
			if (_chestsOwned != null)
			{
				count = _chestsOwned.Count;
			}
		}

		return count;

	}

	public int GetGuildVaultChestsCount(int level, GuildVaultGiftReason inAppType)
	{
		int count = 0;
		List<CacheBazaarChest> result = GetChestsFromType(BazaarAsset.GuildVaultGiftChest);
		if (result == null)
			return 0;

		// Every chest of type GuildVaultGiftChest must be a CacheGuildVaultChest, or this cast
		// throws InvalidCastException.
		List<CacheGuildVaultChest> vaults = result.ConvertAll(chest => (CacheGuildVaultChest) chest);
		if (vaults != null)
		{
			vaults = vaults.FindAll(vault => {
				return vault.Level == level && vault.InAppType == inAppType;
			});
			if (vaults != null)
			{
				count = vaults.Count;
			}
		}

		return count;
	}

	public void AddChest(string chestId, BazaarAsset chestType)
	{
		CacheBazaarChest newChest = new CacheBazaarChest(chestId, chestType);
		AddChest(newChest);
	}

	public void AddChest(CacheBazaarChest newChest)
	{
		if (_chestsOwned == null)
		{
			_chestsOwned = new List<CacheBazaarChest>();
		}

		_chestsOwned.Add(newChest);
	}

	public void RemoveChest(string chestId)
	{
		CacheBazaarChest findChest = _chestsOwned.Find(chest => {
			return (chest.Id == chestId);
		});

		if (findChest != null)
			_chestsOwned.Remove(findChest);
	}

	/// <summary>
	/// Groups vault chests into lists sharing one level and gift reason, ordered by level and then
	/// by enum order; only levels 1 to 20 are scanned and empty groups are skipped. For example,
	/// two level-2 purchase chests and one level-2 chest of another reason give two subsets.
	/// Returns null when no vault chest is owned.
	/// </summary>
	public List<List<CacheGuildVaultChest>> GetGuildVaultSubSets()
	{
		List<List<CacheGuildVaultChest>> subsets = null;
		List<CacheBazaarChest> result = GetChestsFromType(BazaarAsset.GuildVaultGiftChest);
		if (result == null)
			return null;

		List<CacheGuildVaultChest> vaults = result.ConvertAll(chest => (CacheGuildVaultChest) chest);
		if (vaults == null)
			return null;

		subsets = new List<List<CacheGuildVaultChest>>();

		List<CacheGuildVaultChest> subset = null;
		for (int level = 1; level <= 20; ++level)
		{
			foreach (GuildVaultGiftReason inAppType in System.Enum.GetValues(typeof(GuildVaultGiftReason)))
			{
				subset = vaults.FindAll(vault => {
					return vault.Level == level && vault.InAppType == inAppType;
				});
				if (subset != null && subset.Count > 0)
				{
					subsets.Add(subset);
				}
			}
		}
		return subsets;
	}
}

public static class CacheBazaar
{
	private static CompleteBazaarInfo _info = null;
	public static CompleteBazaarInfo Info
	{
		get
		{
			return _info;
		}
		private set
		{
			_info = value;
		}
	}

	private static bool _isDirty = false;
	public static bool IsDirty
	{
		get
		{
			return _isDirty;
		}
		private set
		{
			_isDirty = value;
		}
	}

	/// <summary>
	/// A null list keeps the previous Info, yet the dirty flag is still cleared.
	/// </summary>
	public static void SetInfo(List<CacheBazaarChest> chestsOwned)
	{
		if (chestsOwned != null)
		{
			Info = new CompleteBazaarInfo(chestsOwned);
		}

		IsDirty = false;
	}

	public static void SetDirty()
	{
		IsDirty = true;
	}

	/// <summary>
	/// Queues the load request and waits on it through the given MonoBehaviour; this coroutine does
	/// not call SetInfo itself.
	/// </summary>
	public static IEnumerator ForceInitialLoad(MonoBehaviour mb)
	{
		LoadBazaarRequest bazaarRequest = new LoadBazaarRequest();
		RequestQueue.Instance.Add(bazaarRequest);

		yield return mb.StartCoroutine(bazaarRequest.WaitForCompletion());
	}

	public static List<CacheBazaarChest> GetChestsFromType(BazaarAsset chestType)
	{
		List<CacheBazaarChest> result = null;

		if (Info != null)
		{
			result = Info.GetChestsFromType(chestType);
		}
		
		return result;
	}


	public static List<List<CacheGuildVaultChest>> GetGuildVaultSubSets()
	{
		List<List<CacheGuildVaultChest>> result = null;
		if (Info != null)
		{
			result = Info.GetGuildVaultSubSets();
		}
		return result;
	}

	/// <summary>
	/// Creates the info lazily, so a chest can be added before any load has run; a later SetInfo
	/// with a non-null list replaces it.
	/// </summary>
	public static void AddChest(string chestId, BazaarAsset chestType)
	{
		// Initialize new information if not previously initialized
		if (Info == null)
		{
			Info = new CompleteBazaarInfo();
		}

		// Add chest to the info
		Info.AddChest(chestId, chestType);
	}
	
	public static void AddChest(CacheBazaarChest newChest)
	{
		// Initialize new information if not previously initialized
		if (Info == null)
		{
			Info = new CompleteBazaarInfo();
		}
		
		// Add chest to the info
		Info.AddChest(newChest);
	}
	
	public static void RemoveChest(string cehstId)
	{
		if (Info != null)
		{
			Info.RemoveChest(cehstId);
		}
	}

	/// <summary>
	/// Returns true when at least one chest of the type is owned.
	/// </summary>
	public static bool IsChestOwned(BazaarAsset chestType)
	{
		bool ownd = false;
		List<CacheBazaarChest> chests = null;

		if (Info != null)
		{
			chests = Info.GetChestsFromType(chestType);
			ownd = (chests != null && chests.Count > 0);
		}

		return ownd;
	}

	/// <summary>
	/// Each gift is appended as a vault chest without checking ids already held, so passing the
	/// same gifts twice stores them twice.
	/// </summary>
	public static void SetGuildVaults(GuildVaultGiftDescription[] vaultGifts)
	{
		CacheGuildVaultChest cacheChest = null;
		foreach (GuildVaultGiftDescription vault in vaultGifts)
		{
			cacheChest = new CacheGuildVaultChest(vault._id, vault.vaultLevel, vault.giftFromPurchase);
			AddChest(cacheChest);
		}
	}
}

#region Cache Chests
public class CacheBazaarChest
{
	public CacheBazaarChest(string id, BazaarAsset type)
	{
		Id = id;
		Type = type;
	}

	public CacheBazaarChest(string id, string type)
	{
		Id = id;
		// Enum.Parse is case-sensitive here and throws ArgumentException for a name that is not a
		// BazaarAsset member.
		Type = (BazaarAsset) System.Enum.Parse(typeof(BazaarAsset), type);
	}

	public string Id { get; private set; }
	public BazaarAsset Type { get; private set; }
}

public class CacheGuildVaultChest : CacheBazaarChest
{
	public CacheGuildVaultChest (string id, int level, GuildVaultGiftReason inAppType) : base (id, BazaarAsset.GuildVaultGiftChest)
	{
		Level = level;
		InAppType = inAppType;
	}
	
	public int Level { get; private set; }
	public GuildVaultGiftReason InAppType { get; private set; }

}

#endregion
