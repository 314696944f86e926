/*
 * Buys a peace treaty identified by a type code string. On success it charges the gold cost,
 * extends the remaining treaty time, puts that type on cooldown and logs the purchase. A failure
 * containing 602 is reported as a desync instead of going through the generic failure path.
 */
using System;

public class BuyPeaceTreaty : SingleServerRequest
{
	private class Parameters
	{
		public string token;
		public string type;
	}

	public BuyPeaceTreaty(string peaceTreatyType) : base()
	{
		_parameters = new Parameters();
		_parameters.type = peaceTreatyType;
		_parameters.token = PlayerId.Token;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string jsonParameters = JsonFx.Json.JsonWriter.Serialize(_parameters);        
		return new WWWPostRequest(GameInfo.ServerUrl + "/pvp/peacetreaty/buy", jsonParameters);
	}

	protected override void ReactOnFailure(string details)
	{
		// 602 is reported as an invalid player id desync.
		if (details.Contains("602"))
		{
			CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.InvalidPlayerId, details, GameRequests.BuyPeaceTreatyRequest, 602));
		} 
		else 
		{
			ReactOnFailure(details, GameRequests.BuyPeaceTreatyRequest, 0);
		}
	}

	protected override void UpdateCacheOnSuccess()
	{
		// Short is the default, so any code other than "1", "2" or "3" is charged and timed as a
		// Short treaty.
		CachePeaceTreaties.PeaceTreatyType peaceTreatyType = CachePeaceTreaties.PeaceTreatyType.Short;

		// Codes "1", "2" and "3" map to Short, Average and Long.
		switch(_parameters.type)
		{
			case "1":
			peaceTreatyType = CachePeaceTreaties.PeaceTreatyType.Short; 
			break;
			
			case "2":
			peaceTreatyType = CachePeaceTreaties.PeaceTreatyType.Average; 
			break;
			
			case "3":
			peaceTreatyType = CachePeaceTreaties.PeaceTreatyType.Long; 
			break;
		}

		CacheTeamInfo.Pay(new Price(Currency.Gold, CachePeaceTreaties.GetPeaceTreatyGoldCost(peaceTreatyType)), false);
		// The duration is added to whatever time remains rather than replacing it.
		CachePeaceTreaties.AddPeaceTreatyRemainingSeconds(CachePeaceTreaties.GetPeaceTreatyDurationInSeconds(peaceTreatyType));
		CachePeaceTreaties.SetPeaceTreatyOnCooldown(peaceTreatyType);
		AnalyticsManager.Instance.Logger.LogTrucePurchase(peaceTreatyType.ToString(), CachePeaceTreaties.GetPeaceTreatyGoldCost(peaceTreatyType));
	}

	private Parameters _parameters;
}
