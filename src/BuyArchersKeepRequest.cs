using JsonFx.Json;

/// <summary>
/// Buys archers for the keep and starts their training locally.
/// </summary>
public class BuyArchersKeepRequest : SingleServerRequest {
	private class Parameters {
		public string token;
		public int qtt;

	}

	private Parameters _parameters;

	private int _quantity;

	public BuyArchersKeepRequest(int quantity) : base() {
		_quantity = quantity;
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.qtt = quantity;
	}

	protected override WWWRequest CreateWWWRequest() {
		string jsonParameters = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/buildings/keep/archers/buy", jsonParameters);
	}

	protected override void UpdateCacheOnSuccess()
	{
		// Only the first keep entry is updated.
		SchemaKeepFloor floorInfo = CacheHomeCastle.GetBuildingSpecificInfos().Keep[0].current;
		// Training progress starts from zero for the newly added archers.
		floorInfo.addArchers = _quantity;
		floorInfo.addingArchersRatio = 0f;

		//the client does the calculation for subtracting because otherwise it would need to wait
		//for the response of the server (and that scenario generated bugs, for example when
		//wanting to buy archer and leaving keep view immediately after).
		CacheTeamInfo.Pay( new Price( Currency.Silver, _quantity * CachePVP.GetArcherCost() ), false );
		CachePVP.SetAddArcherTimestampToNow();
		CacheMission.TryReportManagementProgress(1, MissionPlayer.Objectives.HireArcher);
	}

	protected override void ReactOnFailure(string details) {
		ReactOnFailure(details, GameRequests.BuyArchersKeepRequest, 0);
	}
}
