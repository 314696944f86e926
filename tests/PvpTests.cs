using System.Collections.Generic;
using System.Linq;
using StubServer;
using Xunit;

public class PvpTests
{
	private readonly Player _target;

	public PvpTests()
	{
		Harness.Reset();
		_target = Harness.Server.State.Create("target");
		Harness.Login();
	}

	[Fact]
	public void CastleAttackStartsAndAWinPillagesTheTarget()
	{
		PVPCastleStartRequest start = new PVPCastleStartRequest(_target.Id, null, false);
		Assert.True(Harness.Run(start));
		Assert.Equal(3, start.descriptor.enemyTeamInfo.schemaCharacters.Length);
		Assert.True(new BattlePendingData().GetPVPNotPenalizePlayer());

		// The honour the castle promises (the Elo chance against its honour, the K factor of the player's).
		_target.Data["honor"] = 100;
		int silver = CacheTeamInfo.GetBankBalance(Currency.Silver), loot = (int)_target.Data["bankBalances"]["silver"] / 10, honor = HonorCalculator.GetBestPossibleResult(100, 0);
		Dictionary<string, float> life = CentralCache.info.currentTeam.ToDictionary(t => CacheTeamInfo.GetHeroId(t), t => 1f);
		PVPCastleEndRequest end = new PVPCastleEndRequest(start.descriptor._id, null, life, "", 0f, 3, 3, 0, 5, 0f, true, null, "", 0f);
		Assert.True(Harness.Run(end));
		Assert.Equal(silver + loot, CacheTeamInfo.GetBankBalance(Currency.Silver));
		Assert.Equal(silver + loot, (int)Harness.Me.Data["bankBalances"]["silver"]);
		Assert.Equal(20, honor);
		Assert.Equal(honor, CentralCache.info.honor);
		Assert.Equal(honor, (int)Harness.Me.Data["honor"]);
		Assert.Equal(100 - honor, (int)_target.Data["honor"]);
		Assert.False(new BattlePendingData().GetPVPNotPenalizePlayer());
		Assert.Empty(Harness.Exceptions);
	}

	[Fact]
	public void CastleUnderAPeaceTreatyIsRefusedWithoutDesync()
	{
		_target.Data["peaceTreaties"]["expiration"] = GameState.Now(3600);

		PVPCastleStartRequest start = new PVPCastleStartRequest(_target.Id, null, false);
		Assert.False(Harness.Run(start));
		Assert.Null(start.descriptor);
		Assert.Contains("Peace Treaty", start.failureReason);
		Assert.False(CentralCache.IsDesynchronized());
	}

	[Fact]
	public void ARaidFromTheMapRunsAgainstTheCastleAndEndsInTheResult()
	{
		// The map suggests the castles to attack; the player invades one, walks the team on at the gate until it is
		// lost, and the raid's end is reported (the defenders' AI then has no enemy team left).
		string output = StartTests.Start("--skip-tutorial --frames 3000", "wait HomeCastle\nframes 150\npress staterChestOfferPopupPrefab(Clone)/_closeButton\n"
			+ "frames 60\ntouch 100 300 60\nwait PlayerGroupHolder\nwait worldMapHUD/SuggestionAnchor1/questButton(Clone)/_titleLabel \"PVPCastle\"\nscreen\n"
			+ "touch MapController/Quadrant 7,6/Castle Osric Lv1 @ (105, 98)\nwait castleMapPopup(Clone)/_invadeButton\npress castleMapPopup(Clone)/_invadeButton\n"
			+ "wait Battle\nframes 100\ntouch 850 300 600\nframes 10\ntouch 850 300 600\nwait resultScreen(Clone)/_castleButton\nscreen\n"
			+ "press resultScreen(Clone)/_castleButton\nframes 5\nscreen\n");
		Assert.Matches("> screen\\s[\\s\\S]*SuggestionAnchor1/questButton\\(Clone\\)/_titleLabel: text \"PVPCastle\"", output);
		Assert.Matches(@"PVPCastleStartRequest completed[\s\S]*state Battle[\s\S]*PVPCastleEndRequest completed[\s\S]*resultScreen\(Clone\)/_castleButton", output);
		Assert.DoesNotContain("NullReferenceException", output);
		// Closing the result ends the battle's analytics: the result, then the team's summary under its own name.
		Assert.Matches(@"analytics: MJ_PVPEnd \{[^}]*Reward_Honor[^}]*\}\s+analytics: MJ_PVPTeamEnd \{[^}]*Team=", output);
	}
}
