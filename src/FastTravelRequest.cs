using JsonFx.Json;

public class FastTravelRequest : SingleServerRequest
{
		Parameters _parameters;
		
		public FastTravelRequest (float x, float y, Price price)
		{
				_parameters = new Parameters ();
				_parameters.token = PlayerId.Token;
				_parameters.x = x;
				_parameters.y = y;
				
				// The price is charged to the cached team as soon as the request object is built,
				// before anything is sent.
				CacheTeamInfo.Pay(price, false);
		}
		
		protected override WWWRequest CreateWWWRequest ()
		{
				string request = JsonWriter.Serialize (_parameters);

				return new WWWPostRequest (GameInfo.ServerUrl + "/terrains/fastTravel", request);
		}

		protected override void UpdateCacheOnSuccess()
		{
			CacheMission.TryReportManagementProgress(1, MissionPlayer.Objectives.FastTravel);
		}
		
		protected override void ReactOnFailure (string details)
		{
				ReactOnFailure (details, GameRequests.FastTravelRequest);
		}

		class Parameters
		{
				public string token;
				public float x;
				public float y;
		}
}
