// The gold shop's parts of the castle's menus (see GameHost.Menus): the card prefab the shop fills its list with
// (five gold packs, the exchanges, the video and offer-wall cards), with its icons: one for each card.
using System.Linq;
using UnityEngine;

public partial class GameHost
{
	private static void ShopCards(PrefabBankManagement menus)
	{
		GoldSellerContent card = Assembled<GoldSellerContent>("goldSellerContent");
		card.gameObject.AddComponent<UIListItem>();
		card._costButtonPieces = new SpriteBase[0];
		card._disabledButton = new SpriteBase[0];
		card._costButton.gameObject.AddComponent<BoxCollider>();
		card._specialOffersButtons.gameObject.AddComponent<BoxCollider>();
		Part<SpriteText>(card._specialOffersButtons, "label", typeof(MeshRenderer));
		foreach (ChestIconBank icons in new[] { card.iconBank, menus.goldSellerPopup.popularOfferContent.iconBank })
		{
			icons.chestIcons = Enumerable.Range(0, 6).Select(i => Prefab("chestIcon" + i)).ToArray();
			icons.silverIcons = Enumerable.Range(0, 3).Select(i => Prefab("silverIcon" + i)).ToArray();
			icons.stoneIcons = Enumerable.Range(0, 3).Select(i => Prefab("stoneIcon" + i)).ToArray();
		}
		menus.goldSellerPopup.goldSellerContent = card.gameObject;
	}
}
