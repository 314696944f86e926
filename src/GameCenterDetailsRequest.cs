/*
 * Fetches a player's profile by Play Services id, using the local player's token in the GET path.
 * The response is deserialized off the main flow, polled once per frame, and exposed through the
 * read-only Response property. Failure code 602 sets a readable failureReason and clears the
 * response. Other failures go to the shared handler.
 */
using System.Collections;
using JsonFx.Json;

public class GameCenterDetailsRequest : SingleServerRequest
{
	public string failureReason;
		public ResponseGCDetails _response;
		
	string _playServicesId;
	
	public GameCenterDetailsRequest(string id)
	{
		_playServicesId = id;
	}
	
	public ResponseGCDetails Response
	{
		get
		{
			return _response;
		}
	}

	protected override WWWRequest CreateWWWRequest ()
	{
		return new WWWGetRequest (GameInfo.ServerUrl + "/players/token/"+PlayerId.Token+"/playservices/" + _playServicesId + "/details");
	}

	protected override IEnumerator ProcessResponse(string jsonResponse)
		{
				ThreadedJsonDeserialization <ResponseGCDetails> deserialization = new ThreadedJsonDeserialization<ResponseGCDetails>(jsonResponse);

				while (!deserialization.IsDone())
				{
						yield return null;
				}

				_response = deserialization.GetResult();
		}
	
	protected override void ReactOnFailure (string details)
	{
		if (details.Contains("602"))
		{
			failureReason = "This Google Play Game Services Id is invalid.";
			_response = null;
		}
		else {
			ReactOnFailure(details, GameRequests.GameCenterDetailsRequest);
		}
	}
	
	/// <summary>
	/// ServiceUsername reads and writes the same playServicesUsername field that the JSON fills.
	/// </summary>
	public class ResponseGCDetails
	{
		public string _id;
		public string username;
		public string playServicesUsername;
		public int honor;
		public SchemaPlayer.PlayerLevel playerLevel;
		public BankBalance bankBalances;
		
		public string ServiceUsername
		{
			get
			{
				return playServicesUsername;
			}
			set
			{
				playServicesUsername = value;
			}
		}
	}
	
	[System.Serializable]
	public class BankBalance
	{
		public int gold;
		public int silver;
		public int stone;
	}
}
