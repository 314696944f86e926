using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests
{
	public MissionTests() { Harness.Reset(); Harness.Login(); }

	/// <summary>The herald's popup as its prefab holds it, opened on the player's missions; its button pressed.</summary>
	private static MissionPopup PressHeraldPopup()
	{
		MissionPopup popup = null;
		Engine.Author(() => popup = new GameObject("missionPopup").AddComponent<MissionPopup>());
		popup.Init();
		popup._advanceButton.SimulatePress();
		Assert.True(Harness.Until(() => popup == null));
		return popup;
	}

	[Fact]
	public void HeraldsMissionAcceptedDoneInTheCastleAndCompletedPaysItsRewardAndHandsOnTheNext()
	{
		Mission mission = CacheMission.GetMissions().Single();
		int stone = CacheTeamInfo.GetBankBalance(Currency.Stone);

		PressHeraldPopup();
		Assert.Equal(CacheMission.MissionState.MissionRunning, mission.State);
		Assert.NotNull((string)Harness.Me.Data["missions"][0]["startedTime"]);

		Assert.True(Harness.Run(new BuyArchersKeepRequest(1)));
		Assert.Equal(CacheMission.MissionState.Completed, mission.State);

		PressHeraldPopup();
		Assert.Equal(stone + mission.Reward.amount, CacheTeamInfo.GetBankBalance(Currency.Stone));
		Assert.Equal(stone + mission.Reward.amount, (int)Harness.Me.Data["bankBalances"]["stone"]);
		Mission next = CacheMission.GetMissions().Single();
		Assert.Equal("Win a quest", next.Description);
		Assert.Equal(CacheMission.MissionState.MissionReadyToAccept, next.State);
		Assert.Empty(Harness.Exceptions);
	}
}
