using System.Linq;
using Xunit;

public class MissionTests
{
	public MissionTests() { Harness.Reset(); Harness.Login(); }

	[Fact]
	public void AcceptedMissionCompletedByAQuestWinIsFinishedForItsReward()
	{
		Mission mission = CacheMission.GetMissions().Single(m => m.State == CacheMission.MissionState.MissionReadyToAccept);
		int silver = CacheTeamInfo.GetBankBalance(Currency.Silver);

		Assert.True(Harness.Run(new AcceptNewMissionRequest(mission.Id)));
		mission.Accept();
		Assert.Equal(CacheMission.MissionState.MissionRunning, mission.State);
		Assert.NotNull((string)Harness.Me.Data["missions"][0]["startedTime"]);

		CacheMission.TryReportProgress(1, IngameMode.HackAndSlash, 1);
		Assert.Equal(CacheMission.MissionState.Completed, mission.State);

		CompleteMissionRequest finish = new CompleteMissionRequest(mission.Id);
		Assert.True(Harness.Run(finish));
		CacheMission.ReplaceMission(mission.Id, finish.NextMission);
		Assert.Equal(silver + 100, CacheTeamInfo.GetBankBalance(Currency.Silver));
		Assert.Equal(silver + 100, (int)Harness.Me.Data["bankBalances"]["silver"]);
		Assert.DoesNotContain(mission, CacheMission.GetMissions());
		Assert.Contains(CacheMission.GetMissions(), m => m.Id == finish.NextMission._id && m.State == CacheMission.MissionState.MissionReadyToAccept);
		Assert.Empty(Harness.Exceptions);
	}
}
