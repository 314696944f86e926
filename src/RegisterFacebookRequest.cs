/// <summary>
/// Links a Facebook id to the player's account by posting it with the token and a signature derived
/// from that id. On success it stores the id in the central cache.
/// </summary>
public class RegisterFacebookRequest : SingleServerRequest
{
	private Parameters _parameters;

	public RegisterFacebookRequest(string facebookId)
	{
		// FailureReason starts as NoFailure, so a caller can read it after a successful run and
		// see no failure.
		FailureReason = FBManager.FailureReason.NoFailure;

		_parameters = new Parameters();
		_parameters.signature = Identifiers.GetSignature(facebookId);
		_parameters.token = PlayerId.Token;
		_parameters.facebookId = facebookId;
	}

	public FBManager.FailureReason FailureReason { get; protected set; }

	protected override WWWRequest CreateWWWRequest()
	{
		string parametersJson = JsonFx.Json.JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/facebook/connect", parametersJson);
	}

	protected override void ReactOnFailure(string details)
	{
		// Code 614 in the details sets FacebookIdAlreadyUsed without invoking the base handler;
		// any other failure sets Unknown and is forwarded.
		if (!details.Contains("614"))
		{
			FailureReason = FBManager.FailureReason.Unknown;
			ReactOnFailure(details, GameRequests.RegisterFacebookRequest);
		}
		else
		{
			FailureReason = FBManager.FailureReason.FacebookIdAlreadyUsed;
		}
	}

	protected override void UpdateCacheOnSuccess()
	{
		CentralCache.info.facebookId = _parameters.facebookId;
	}

	private class Parameters
	{
		public string signature;
		public string token;
		public string facebookId;
	}
}
