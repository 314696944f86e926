/*
 * Registers a device push token with the separate push server under the player's core user id.
 * That id must already be set by a registration or claim request before CreateWWWRequest runs. The
 * body carries a fixed Android model, no advertising id, the player token as transaction id, and a
 * signature over the timestamp and token. Failures only set ShouldTryAgain for the caller to act
 * on.
 */
using UnityEngine;
using JsonFx.Json;

public class RegisterPushNotificationRequest : SingleServerRequest
{
	private Parameters _parameters;
	private bool _shouldTryAgain = false;

	public bool ShouldTryAgain {
		get { return _shouldTryAgain; }
	}

	private class Parameters
	{
		public string token;
		public string model;
		public string identifierForAdvertising;
		public string transactionId;
		public long   timestamp;
		public string signature;
	}
	
	public RegisterPushNotificationRequest (string pushTokenId)
	{
		_parameters = new Parameters ();
		
		_parameters.token = pushTokenId;
		
		_parameters.model = "Android";

		_parameters.identifierForAdvertising = null;

		_parameters.transactionId = PlayerId.Token;
		// The timestamp is taken at construction, so a request sent later still carries its
		// creation time.
		_parameters.timestamp = TimeUtil.GetTimeStamp(TimeUtil.GetCorrectedUTCNow());
		// The long timestamp is turned to text and the token is appended before signing.
		_parameters.signature = Identifiers.GetSignature(_parameters.timestamp + _parameters.transactionId,
		                                                 "PUSH_SERVER_SIGNATURE_KEY");
	}
	
	protected override WWWRequest CreateWWWRequest()
	{
		string	jsonString = JsonWriter.Serialize( _parameters );
		return new WWWPostRequest(GameInfo.PushServerUrl + "/users/" + PlayerId.CoreUserId  + "/devices", jsonString );
	}
	
	/// <summary>
	/// These are substring checks. 503, 408 and 500 ask for a retry; anything else is only logged,
	/// and no shared failure handling runs.
	/// </summary>
	protected override void ReactOnFailure(string details)
	{
		if(details.Contains("503"))
		{
			FileLogger.Write("PushServer 503 (Maintenance)");
			_shouldTryAgain = true;
		} else if (details.Contains("408")) {
			FileLogger.Write("PushServer 408 (TimeOut)");
			_shouldTryAgain = true;
		} else if (details.Contains("500")) {
			FileLogger.Write("PushServer 500 (Generic Error)");
			_shouldTryAgain = true;
		}
		else
		{
			FileLogger.Write("PushServer " + details);

			_shouldTryAgain = false;
		}
	}
}
