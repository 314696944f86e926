// The warehouse and the bazaar as a player reaches them from the start (see StartTests): the team walks to
// the building (a finger held on the right edge) and taps it.
using System.Linq;
using Xunit;

public class ItemsStartTests
{
	private static string Walk(int steps, string building)
	{
		return "wait HomeCastle\nframes 300\npress staterChestOfferPopupPrefab(Clone)/_closeButton\nframes 100\n"
			+ string.Concat(Enumerable.Repeat("touch 900 300 3\nframes 60\n", steps)) + "touch HomeCastle(Clone)/" + building + "/Button\n";
	}

	[Fact]
	public void TheWarehouseEquipsADraggedItem()
	{
		// The warehouse is built at once for gold; once its popup has closed, the built warehouse opens.
		const string inventory = "warehousePopup(Clone)/warehouseContent(Clone)/Inventory/inventory(Clone)/";
		string output = StartTests.Start("--skip-tutorial --frames 1600", Walk(5, "Warehouse").Replace("touch HomeCastle(Clone)/Warehouse",
			"press HomeCastle(Clone)/Warehouse/UpgradeInterface/buildBuildingButton(Clone)/uiButton\nwait upgradeBuildingPopupPrefab(Clone)/hurryUpgradeButton/_button\n"
			+ "press upgradeBuildingPopupPrefab(Clone)/hurryUpgradeButton/_button\nwait HomeCastle(Clone)/Warehouse/UpgradeInterface/upgradeBuildingButton(Clone)/levelLabel \"LEVEL 1\"\n"
			+ "frames 60\ntouch HomeCastle(Clone)/Warehouse") + "wait " + inventory + "backpackSlot1/ItemIcon/ItemIconDragButton\n"
			+ "drag " + inventory + "backpackSlot1/ItemIcon/ItemIconDragButton to " + inventory + "inventorySlot0/ItemIcon/ItemIconDragButton\n"
			+ "wait " + inventory + "_armorStat/statValue \"7\"\nscreen\n"
			// The worn weapon is dragged onto an empty backpack slot; its request is answered a few frames after the drop.
			+ "drag " + inventory + "inventorySlot0/ItemIcon/ItemIconDragButton to " + inventory + "backpackSlot6\nwait " + inventory + "backpackSlot6/ItemIcon/ItemIconDragButton\n"
			+ "frames 30\nserver completeCharInfos\n");
		Assert.Matches("> screen\\s[\\s\\S]*_armorStat/statValue: text \"7\"", output);
		Assert.Contains("Request UpdateInventoryRequest completed successfully.", output);
		// The first hero (Melee): the weapon (1) left the weapon slot for backpack slot 6 (the server's 6 + 5), the helm (3) is worn.
		Assert.Matches("server completeCharInfos: \\[\\{\"_id\":\"\\w+\",\"charInfo\":\\{\"charType\":\"Melee\",[^}]*\"inventoryOrder\":\\[-1,-1,3,-1,-1,2,-1,-1,-1,-1,-1,1,", output);
		Assert.DoesNotContain(inventory + "inventorySlot0/ItemIcon", output.Substring(output.LastIndexOf("> server completeCharInfos")));
		Assert.DoesNotContain("Desync detected", output);
	}

	[Fact]
	public void TheBazaarsTreasureDrawsItsLootOnTheCardBoard()
	{
		const string buy = "bazaarPopup(Clone)/_contentList/scrollList/bazaarContent(Clone)/_buyButton";
		string output = StartTests.Start("--skip-tutorial --frames 1800", Walk(6, "Bazaar") + "wait " + buy + "\npress " + buy + "\n"
			+ "wait cardBoard(Clone)/_cardsAnchor/card(Clone)\npress cardBoard(Clone)/_cardsAnchor/card(Clone)\nframes 120\nscreen\n");
		Assert.Contains("Request UseLotteryRequest completed successfully.", output);
		Assert.Matches("> screen\\s[\\s\\S]*GoldHUD/amountLabel: text \"90\"[\\s\\S]*(Silver|Stone)HUD/amountLabel: text \"2100\"", output);
	}

	[Fact]
	public void AScrollUsedInTheBazaarPlaysItsFeedbackOnItsRow()
	{
		// The game data with a scroll in the new player's bazaar.
		const string row = "bazaarPopup(Clone)/_contentList/scrollList/bazaarContent(Clone)[4]/";
		string output = StartTests.StartWithPlayer("\"activeScrolls\": [],", "\"activeScrolls\": [{ \"name\": \"scrollHeroHp\", \"type\": \"Inferior\", \"count\": 1, \"start\": \"\", \"expiration\": \"\" }],",
			"--skip-tutorial --frames 2000", Walk(6, "Bazaar") + "wait " + row + "_useButton\npress " + row + "_useButton\nwait " + row + "scrollFeedback(Clone)\nserver activeScrolls\n");
		Assert.Contains("server activeScrolls: [{\"name\":\"scrollHeroHp\",\"type\":\"Inferior\",\"count\":0,", output);
	}
}
