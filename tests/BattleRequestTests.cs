/*
 * Checks a quest end for a quest id the server does not know. The request fails, marks itself to
 * give up retrying, and leaves the cache desynchronised with the RequestFailed error type.
 */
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
	public void BattleEndTheServerRefusesGivesUpAndDesyncs()
	{
		QuestEndRequest end = new QuestEndRequest("no-such-quest", true, TeamLife(1f), "", 0f, 40, 0, 30, null);

		Assert.False(Harness.Run(end));
		Assert.True(end.GiveUpRetry);
		Assert.Equal(DesyncErrorType.RequestFailed, CentralCache.GetDesyncErrorType());
	}
}
