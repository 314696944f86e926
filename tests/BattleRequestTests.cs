using System.Collections.Generic;
using System.Linq;
using Xunit;

public class BattleRequestTests
{
	public BattleRequestTests() { Harness.Reset(); Harness.Login(); }

	private static Dictionary<string, float> TeamLife(float life)
	{
		return CentralCache.info.currentTeam.ToDictionary(t => CacheTeamInfo.GetHeroId(t), t => life);
	}

	[Fact]
	public void QuestOnTheMapStartsAndItsWonEndBringsXpLootAndLife()
	{
		IntVector2 castle = CacheMap.GetPlayerCastleXY();
		LightQuadrantRequest around = new LightQuadrantRequest(null, castle.x, castle.y, 8);
		Assert.True(Harness.Run(around));
		UpperTileInfoQuest quest = around.response.Quests.Values.First();

		QuestStartRequest start = new QuestStartRequest(quest.id, quest.level);
		Assert.True(Harness.Run(start));
		Assert.Equal(quest.id, start.descriptor._id);
		Assert.Equal(IngameMode.HackAndSlash, start.descriptor.mode);

		int silver = CacheTeamInfo.GetBankBalance(Currency.Silver), stone = CacheTeamInfo.GetBankBalance(Currency.Stone);
		QuestEndRequest end = new QuestEndRequest(start.descriptor._id, true, TeamLife(0.5f), "", 0f, 40, 0, 30, null);
		Assert.True(Harness.Run(end));
		Assert.Equal(new[] { silver + 40, stone + 30 }, new[] { CacheTeamInfo.GetBankBalance(Currency.Silver), CacheTeamInfo.GetBankBalance(Currency.Stone) });
		// The won quest's treasure, as the result screen's card board gives it, is the server's too.
		start.descriptor.loot.UpdateCaches();
		Assert.Equal(silver + 40 + (int)start.descriptor.loot.Value, CacheTeamInfo.GetBankBalance(Currency.Silver));
		Assert.Equal(CacheTeamInfo.GetBankBalance(Currency.Silver), (int)Harness.Me.Data["bankBalances"]["silver"]);
		CharType first = CentralCache.info.currentTeam[0];
		Assert.Equal(0.5f, CacheTeamInfo.GetCharInfo(first).lifeRatio);
		Assert.Equal(end.xpAward.awardForChar[0].final.xp, CacheTeamInfo.GetCharInfo(first).xpRatio);
		Assert.True(CacheTeamInfo.GetCharInfo(first).xpRatio > 0f);
		Assert.Empty(Harness.Exceptions);
	}

	[Fact]
	public void BattleEndTheServerRefusesGivesUpAndDesyncs()
	{
		QuestEndRequest end = new QuestEndRequest("no-such-quest", true, TeamLife(1f), "", 0f, 40, 0, 30, null);

		Assert.False(Harness.Run(end));
		Assert.True(end.GiveUpRetry);
		Assert.Equal(DesyncErrorType.RequestFailed, CentralCache.GetDesyncErrorType());
	}
}
