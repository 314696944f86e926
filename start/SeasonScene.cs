// The seasons' parts of the home castle's scenes (see GameHost): the themed seasons' banner bank, the event totem
// and the guild war winners' banner with their tap areas, and the end-of-season popup's rows. No art: the banners
// are blank sprites.
using System;
using System.Linq;
using UnityEngine;

public partial class GameHost
{
	/// <summary>BannerBankManager, with a blank banner of each kind for each weather (indexed by it).</summary>
	private static void BannerBank(GameObject root)
	{
		BannerBankManager banners = root.AddComponent<BannerBankManager>();
		Func<string, GameObject[]> each = kind => Enum.GetNames(typeof(Weather)).Select(w => Prefab(kind + w, typeof(SimpleSprite), typeof(MeshRenderer))).ToArray();
		banners._themedSeasonBanners = each("themedSeasonBanner");
		banners._themedSeasonSetBanners = each("themedSeasonSetBanner");
	}

	/// <summary>AdditiveSceneEventTotem*: the totem stands between the Silvermint and the Armory, clear of their buttons.</summary>
	private static void EventTotem(GameObject root)
	{
		root.transform.position = new Vector3(-1.5f, 0f, 0f);
		root.AddComponent<EventCharacterButton>()._buttonArea = new Rect(0f, 0f, 1f, 2f);
	}

	/// <summary>The guild war winners' banner's tap area, and its popup's three rows (each gold label in a line of its own).</summary>
	private static void SeasonWinners(GuildWarWinnersButton banner, EndSeasonPopup popup)
	{
		banner._buttonArea = new Rect(0f, 0f, 1f, 2f);
		popup._contents = Enumerable.Range(0, 3).Select(i =>
		{
			EndSeasonContent row = (EndSeasonContent)Assemble(Part<EndSeasonContent>(popup, "Row" + i), 2);
			row._goldEarnedValue.transform.parent = Part<Transform>(row, "GoldEarned");
			return row;
		}).ToArray();
		Dressed(popup);
	}
}
