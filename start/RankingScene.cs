// The ranking popup's parts of the WorldMap scene's map bank (see WorldMapScene): the hall of fame's season cards
// (list items); the friends tab's are the social parts' (see SocialScene).
using UnityEngine;

public partial class GameHost
{
	private static void RankingBank(MapPrefabBank bank, QuestData quests)
	{
		SeasonWinnerContent card = MapPart<SeasonWinnerContent>("seasonWinnerContent", quests);
		card.gameObject.AddComponent<UIListItem>();
		bank.rankingPopup._hallOfFameTab._scrollList._itemPrefab = card.gameObject;
	}
}
