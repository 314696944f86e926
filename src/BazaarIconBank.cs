using System;
using UnityEngine;

public class BazaarIconBank : MonoBehaviour
{
	public ResourcesAsset _starterChest;

	public ResourcesAsset _scrollChest;

	public ResourcesAsset _bigScrollChest;

	public ResourcesAsset _gearChest;

	public ResourcesAsset _treasure;

	public ResourcesAsset _guildRewardChest;

	public ResourcesAsset _eventRewardChest;

	public ResourcesAsset[] _guildVaultChests;

	/// <summary>
	/// Each call instantiates a new copy of the prefab; the caller owns and must destroy it. Types
	/// without a case, including guild chests, return null.
	/// Guild chests have their icons from GetGuildVaultIcon.
	/// </summary>
	public GameObject GetIcon(BazaarAsset type)
	{
		switch (type)
		{
		case BazaarAsset.StarterChest:
			return UnityEngine.Object.Instantiate(_starterChest.LoadPrefab()) as GameObject;
		case BazaarAsset.ScrollChest:
			return UnityEngine.Object.Instantiate(_scrollChest.LoadPrefab()) as GameObject;
		case BazaarAsset.BigScrollChest:
			return UnityEngine.Object.Instantiate(_bigScrollChest.LoadPrefab()) as GameObject;
		case BazaarAsset.GearChest:
			return UnityEngine.Object.Instantiate(_gearChest.LoadPrefab()) as GameObject;
		case BazaarAsset.Treasure:
			return UnityEngine.Object.Instantiate(_treasure.LoadPrefab()) as GameObject;
		case BazaarAsset.EventRewardChest:
			return UnityEngine.Object.Instantiate(_eventRewardChest.LoadPrefab()) as GameObject;
		default:
			return null;
		}
	}

	/// <summary>
	/// Reasons map to slots by subtracting one, clamped at zero, so both 0 and 1 use slot 0 and 3
	/// uses slot 2.
	/// </summary>
	public GameObject GetGuildVaultIcon(GuildVaultGiftReason inAppType)
	{
		int chestIndex = Mathf.Max((int)(inAppType - 1), 0);
		return UnityEngine.Object.Instantiate(_guildVaultChests[chestIndex].LoadPrefab()) as GameObject;
	}
}
