/*
 * Links the player, identified by token, to a Play Services id with a JSON POST. The local player
 * alias from GCManager is sent as the username. Every failure is passed to the shared handler.
 */
using JsonFx.Json;

public class GameCenterConnectRequest : SingleServerRequest
{
	public string failureReason;
	Parameters _parameters;

	public GameCenterConnectRequest (string id)
	{
		_parameters = new Parameters ();
		_parameters.token = PlayerId.Token;
		_parameters.playServicesId = id;
		_parameters.playServicesUsername = GCManager.Instance.LocalPlayerAlias;
	}

	protected override WWWRequest CreateWWWRequest ()
	{
		string request = JsonWriter.Serialize (_parameters);

		return new WWWPostRequest (GameInfo.ServerUrl + "/players/connectPlayServices", request);
	}

	protected override void ReactOnFailure (string details)
	{
			ReactOnFailure (details, GameRequests.GameCenterConnectRequest);
	}

	class Parameters
	{
		public string token;
		public string playServicesId;
		public string playServicesUsername;
	}
}
