/*
 * Fetches another player's profile by Facebook id, using the local player's token in the GET path.
 * The JSON body is deserialized through ThreadedJsonDeserialization, which is polled once per
 * frame until done. The result is stored in Response. Failure code 602 sets a readable
 * FailureReason and clears Response; any other failure goes to the shared handler.
 */
using System.Collections;
using JsonFx.Json;

public class FacebookDetailsRequest : SingleServerRequest
{
	public ResponseFBDetails Response { get; protected set; }
	public string FailureReason { get; protected set; }
	
	string _facebookId;

	/// <summary>
	/// Moves the player's team to map point x, y with a JSON POST to the fast-travel endpoint. A
	/// successful request counts one fast-travel toward mission objectives.
	/// </summary>
	public FacebookDetailsRequest(string facebookId)
	{
		_facebookId = facebookId;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		return new WWWGetRequest(GameInfo.ServerUrl + "/players/token/" + PlayerId.Token + "/facebook/" + _facebookId + "/details");
	}

	protected override IEnumerator ProcessResponse(string jsonResponse)
	{
		ThreadedJsonDeserialization<ResponseFBDetails> deserialization = new ThreadedJsonDeserialization<ResponseFBDetails>(jsonResponse);

		// Yielding null waits one frame, so the coroutine never blocks while deserialization runs.
		while (!deserialization.IsDone())
		{
			yield return null;
		}

		Response = deserialization.GetResult();
	}

	protected override void ReactOnFailure(string details)
	{	
		DebugLogger.Log("[FACEBOOK_DETAILS_REQUEST] Failure details:"+details);
		
		// A recognised 602 is handled here and never reaches the shared failure handler.
		if (details.Contains("602"))
		{
			FailureReason = "Invalid Facebook ID";
			Response = null;
		}
		else
		{
			ReactOnFailure(details, GameRequests.FacebookDetailsRequest);
		}
	}
	
	[System.Serializable]
	public class BankBalance
	{
		public int gold;
		public int silver;
		public int stone;
	}
	
	public class ResponseFBDetails
	{
		public string _id;
		public string username;
		public string gamecenterId;
		public string gamecenterUsername;
		public string playServicesId;
		public string playServicesUsername;
		public int honor;
		public SchemaPlayer.PlayerLevel playerLevel;
		public BankBalance bankBalances;
	}
}
