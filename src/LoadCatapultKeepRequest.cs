/// <summary>
/// Reloads the keep's catapult by POSTing a JSON body that holds the session token, captured when
/// the request is constructed. On success it sets the current keep floor's reloading ratio to a
/// tiny non-zero value. It then pays the catapult's silver cost from CachePVP, stamps the reload
/// time and reports one ReloadCatapult mission step.
/// </summary>
public class LoadCatapultKeepRequest : SingleServerRequest
{
	private Parameters _parameters;

	public LoadCatapultKeepRequest():base()
	{
		this._parameters = new Parameters();
		this._parameters.token = PlayerId.Token;
	}

	protected override WWWRequest CreateWWWRequest()
	{
        string json = JsonFx.Json.JsonWriter.Serialize(_parameters);

	 	string url = GameInfo.ServerUrl + "/players/buildings/keep/catapult/reload";

		return new WWWPostRequest (url, json);	
	}

    protected override void UpdateCacheOnSuccess ()
    {
        SchemaKeepFloor floorInfo = CacheHomeCastle.GetBuildingSpecificInfos().Keep[0].current;
        floorInfo.reloadingCatapultRatio = 0.00001f;
        
        CacheTeamInfo.Pay( new Price(Currency.Silver, CachePVP.GetCatapultCost()), false );
        CachePVP.SetCatapultReloadTimestampToNow ();
        
        CacheMission.TryReportManagementProgress ( 1, MissionPlayer.Objectives.ReloadCatapult );
    }

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.LoadCatapultKeepRequest, 0);
	}

	class Parameters
	{
		public string token;
	}
}
