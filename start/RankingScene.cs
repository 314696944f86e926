// The ranking popup's parts of the WorldMap scene's map bank (see WorldMapScene): the friends tab's two contents
// and the hall of fame's season cards (list items).
using UnityEngine;

public partial class GameHost
{
	private static void RankingBank(MapPrefabBank bank, QuestData quests)
	{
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
