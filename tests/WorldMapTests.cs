/*
 * Exercises the world map against the server harness and against the running game: loading the
 * quadrants around the player's castle, drawing and opening map content, paying for fast travel,
 * and adding and removing bookmarks. The constructor resets the harness, creates a neighbour and
 * logs in. It then places the neighbour two tiles east of the player's castle on the same row, so
 * the in-process tests find it among the loaded quadrants. The tests that call StartTests.Start
 * run the game as its own process on its own data instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using StubServer;
using UnityEngine;
using Xunit;

public class WorldMapTests
{
	private readonly Player _neighbour;

	public WorldMapTests()
	{
		Harness.Reset();
		_neighbour = Harness.Server.State.Create("neighbour");
		Harness.Login();
		_neighbour.Data["x"] = (int)Harness.Me.Data["x"] + 2;
		_neighbour.Data["y"] = Harness.Me.Data["y"];
	}

	[Fact]
	public void QuadrantsAroundTheCastleBringTerrainCastlesAndQuests()
	{
		CompleteQuadrantCache map = new CompleteQuadrantCache(RequestQueue.Instance);
		IntVector2 castle = CacheMap.GetPlayerCastleXY();
		IntVector2 home = QuadrantManager.GetQuadrantContainingPoint(castle);

		Func<UpperTileInfoCastle> neighbour = () => map.LoadedLightQuadrants.Values.SelectMany(q => q.Castles.Values).FirstOrDefault(c => c.Id == _neighbour.Id);
		// Each pass asks again for the home quadrant's loading. The wait ends only once the
		// quadrants report loaded and the neighbour's castle is among them.
		Assert.True(Harness.Until(() => { map.TriggerQuadrantLoading(home); return map.IsQuadrantsLoaded() && neighbour() != null; }));
		Assert.Equal((string)_neighbour.Login["username"], neighbour().Name);
		// The player's own castle tile must have real terrain and a castle as its upper content.
		Assert.NotEqual(MapRegion.Invalid, map.GetTerrainAtWorldXY(castle, false));
		Assert.Equal(UpperTile.Castle, map.GetContentsAtWorldXY(castle, false).contentsType);
		Assert.Contains(map.LoadedLightQuadrants.Values.SelectMany(q => q.Quests.Values), q => q.mode == IngameMode.HackAndSlash);
		Assert.Empty(Harness.Exceptions);
	}

	[Fact]
	public void TheMapFromTheCastleGateDrawsCastlesAndQuestsOpensATappedQuestAndTheOwnCastleLeadsHome()
	{
		string output = StartTests.Start("--skip-tutorial --frames 1400", "wait HomeCastle\nframes 300\npress staterChestOfferPopupPrefab(Clone)/_closeButton\nframes 60\n"
			+ "touch 100 300 60\nwait PlayerGroupHolder\ntouch MapController/Quadrant 6,6/Quest @ (103, 100)\nwait questMapPopup(Clone)/_closePopupButton\nscreen\n"
			+ "press questMapPopup(Clone)/_closePopupButton\npress worldMapHUD/_focusCastleButton\nframes 60\ntouch 480 320\nwait HomeCastle\n");
		Assert.Contains("Castle Founder Lv1 @ (103, 103): map Castle", output);
		Assert.Contains("Quest @ (103, 100): map Quest, enemies: 1", output);
		Assert.Contains("questMapPopup(Clone)/_questTitleLabel: text \"HackAndSlash\"", output);
		Assert.Matches(@"state WorldMap[\s\S]*gotomycastle[\s\S]*state HomeCastle", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void FastTravelIsOfferedForAFarQuestAndPaidOnTheServer()
	{
		// The far quest is 12 tiles out, a trip over the table's 5 s; its price is the table's for level 1 (5 silver).
		string output = StartTests.Start("--skip-tutorial --frames 1600", "wait HomeCastle\nframes 300\npress staterChestOfferPopupPrefab(Clone)/_closeButton\nframes 60\n"
			+ "touch 100 300 60\nwait PlayerGroupHolder\nwait MapController/Quadrant 7,6/Quest @ (112, 98)\ntouch MapController/Quadrant 7,6/Quest @ (112, 98)\nwait questMapPopup(Clone)/_enterQuestButton\npress questMapPopup(Clone)/_enterQuestButton\n"
			+ "wait worldMapHUD/_travelUI/_fastTravelCurrencyField\nscreen\npress worldMapHUD/_travelUI/_fastTravelButton\nwait Battle\nserver bankBalances\n");
		// The screen shows the fast travel price inside the label's colour markup.
		Assert.Contains("_travelUI/_fastTravelCurrencyField/label: text \"[#FFFFFF]}[#BEBEBE]5\"", output);
		Assert.Matches(@"FastTravelRequest completed successfully[\s\S]*state Battle", output);
		Assert.Contains("server bankBalances: {\"stone\":2000,\"silver\":1995,", output);
	}

	[Fact]
	public void BookmarkIsAddedRefusedTwiceQuietlyAndRemoved()
	{
		Assert.True(Harness.Run(new AddBookmarkRequest(_neighbour.Id, "rich")));
		Assert.Equal("rich", (string)Harness.Me.Data["bookmarks"].Single()["note"]);

		// A second bookmark of the same player is refused without marking the cache out of sync.
		Assert.False(Harness.Run(new AddBookmarkRequest(_neighbour.Id, "again")));
		Assert.False(CentralCache.IsDesynchronized());

		CacheBookmarks.DeleteBookmarks(new List<string> { _neighbour.Id });
		// Deleting only queues a request, so waiting for an empty queue lets the server's data be
		// read afterwards.
		Assert.True(Harness.Until(RequestQueue.Instance.IsEmpty));
		Assert.Empty(Harness.Me.Data["bookmarks"]);
	}

	[Fact]
	public void BookmarkOfAnUnknownPlayerEndsInTheInvalidPlayerIdDesync()
	{
		Assert.False(Harness.Run(new AddBookmarkRequest("nobody", "")));
		// An unknown id, by contrast, leaves the cache desynchronized with the invalid player id
		// type.
		Assert.Equal(DesyncErrorType.InvalidPlayerId, CentralCache.GetDesyncErrorType());
	}
}
