/*
 * Starts a Warmaster research upgrade by posting its id with the token. Unlike the building
 * requests, the price is charged only after the server succeeds. Progress is then set to a tiny
 * nonzero ratio, the time is stamped, and analytics and mission progress are reported.
 */
using JsonFx.Json;
using SchemaUtils;
using System;

public class UpgradeResearchRequest : SingleServerRequest
{
	private class Parameters
	{
		public string token;

		public WarmasterResearch research;
	}

	private Parameters _parameters;

	public UpgradeResearchRequest(WarmasterResearch research)
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.research = research;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string json = JsonWriter.Serialize(_parameters);
		string url = GameInfo.ServerUrl + "/players/buildings/warmaster/research";
		return new WWWPostRequest(url, json);
	}

	protected override void UpdateCacheOnSuccess()
	{
		ResearchBasicInfo researchBasicInfo = CacheHomeCastle.GetResearchBasicInfo(_parameters.research);
		UpgradeableWrapper<Upgradeable> schemaResearch = researchBasicInfo.schemaResearch;
		SchemaTBTable.UpgradeableConsts researchNextLvl = TBTable.Info.WarmasterResearches.GetResearchNextLvl(schemaResearch.current);
		// The next level is derived from the current level before anything changes, so the charged
		// price belongs to that step.
		CacheTeamInfo.Pay(researchNextLvl.GetUpgradePrice(), useInventoryGold: false);
		schemaResearch.current.upgradeRatio = 1E-05f;
		researchBasicInfo.lastUpdateTime = DateTime.UtcNow.Ticks;
		AnalyticsManager.Instance.Logger.LogResearchStart(_parameters.research, researchBasicInfo.schemaResearch.current.level);
		// Reports the current level plus one, so research at level 3 reports 4.
		CacheMission.TryReportManagementProgress(researchBasicInfo.schemaResearch.current.level + 1, _parameters.research);
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.UpgradeResearchRequest);
	}
}
