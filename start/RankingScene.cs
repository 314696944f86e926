// The ranking popup's parts of the WorldMap scene's map bank (see WorldMapScene): the title icons, the rows (list
// items), the friends tab's two contents and the hall of fame's season cards. No art: icons are blank.
using System;
using System.Linq;
using UnityEngine;

public partial class GameHost
{
	private static void RankingBank(MapPrefabBank bank, QuestData quests)
	{
		bank.rankingIconsPrefabBank._titleIcons = Enum.GetNames(typeof(RankingTitles)).Select(t => Prefab("TitleIcon" + t, typeof(MeshRenderer))).ToArray();
		bank.rankingCell.gameObject.AddComponent<UIListItem>();
		FriendsRankingTab friends = bank.rankingPopup._friendsTab;
		friends._friendsContentLoggedOffPrefab = MapPart<FriendsContentLoggedOff>("friendsContentLoggedOff", quests).gameObject;
		FriendsContentLoggedOn loggedOn = MapPart<FriendsContentLoggedOn>("friendsContentLoggedOn", quests);
		loggedOn._scrollList._itemPrefab = bank.rankingCell.gameObject;
		friends._friendsContentLoggedOnPrefab = loggedOn.gameObject;
		SeasonWinnerContent card = MapPart<SeasonWinnerContent>("seasonWinnerContent", quests);
		card.gameObject.AddComponent<UIListItem>();
		bank.rankingPopup._hallOfFameTab._scrollList._itemPrefab = card.gameObject;
	}
}
