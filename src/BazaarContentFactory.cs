using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the bazaar offers with their views from the content prefab.
/// </summary>
public static class BazaarContentFactory
{
	/// <summary>
	/// A scroll gives a scroll offer; otherwise the offer holds the owned chests of the type.
	/// </summary>
	public static BazaarContentWrapper Create(MenuBazaarController controller, GameObject prefab, BazaarAsset type, int expirationInSeconds, SchemaScroll scroll)
	{
		BazaarContentWrapper wrapper;
		if (scroll != null)
			wrapper = new BazaarScrollContent(controller, CreateView(prefab), scroll);
		else
			wrapper = new BazaarContentWrapper(controller, CreateView(prefab), type, expirationInSeconds, CacheBazaar.GetChestsFromType(type));
		wrapper.Setup();
		return wrapper;
	}

	/// <summary>
	/// One offer for each level and reason of the guild vault chests owned.
	/// </summary>
	public static void CreateGuildVaultContents(MenuBazaarController controller, GameObject prefab, ref List<BazaarContentWrapper> list)
	{
		List<List<CacheGuildVaultChest>> subsets = CacheBazaar.GetGuildVaultSubSets();
		if (subsets == null)
			return;

		foreach (List<CacheGuildVaultChest> subset in subsets)
		{
			BazaarContentWrapper wrapper = new BazaarContentWrapper(controller, CreateView(prefab), BazaarAsset.GuildVaultGiftChest, 0, subset.ConvertAll(chest => (CacheBazaarChest)chest));
			wrapper.Setup();
			list.Add(wrapper);
		}
	}

	private static BazaarContent CreateView(GameObject prefab)
	{
		GameObject instance = Object.Instantiate(prefab) as GameObject;
		return instance.GetComponent<BazaarContent>();
	}
}
