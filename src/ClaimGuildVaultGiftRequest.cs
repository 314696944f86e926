/// <summary>
/// Redeems one guild vault gift by posting the token and gift id, and marks the bazaar cache dirty
/// on success. On failure it records a FailureReason that the caller reads through
/// GetFailureReason; the reason stays NoFailure until a failure arrives.
/// </summary>
public class ClaimGuildVaultGiftRequest: SingleServerRequest
{
	// Server code 680 is the one refusal of a gift that can no longer be claimed; GuildManager calls it
	// RewardAlreadyCollected.
	public enum FailureReason {GiftExpired, Unknown, NoFailure, RewardAlreadyCollected = GiftExpired}

	private Parameters _parameters;
	private FailureReason _failureReason = FailureReason.NoFailure;
	
	public ClaimGuildVaultGiftRequest(string giftId)
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.giftId = giftId;
	}
	
	protected override WWWRequest CreateWWWRequest()
	{
		string parametersJson = JsonFx.Json.JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/guilds/redeem-gift", parametersJson);
	}
	
	protected override void UpdateCacheOnSuccess()
	{
		CacheBazaar.SetDirty();
	}

	protected override void ReactOnFailure(string details)
	{
		// The code is found by substring search anywhere in details, and on a match the base
		// failure handler is skipped so only the reason is recorded.
		if (details.Contains("680"))
		{
			_failureReason = FailureReason.GiftExpired;
		}
		else
		{
			_failureReason = FailureReason.Unknown;
			ReactOnFailure(details, GameRequests.ClaimGuildVaultGiftRequest);
		}
	}

	public FailureReason GetFailureReason()
	{
		return _failureReason;
	}
	
	private class Parameters
	{
		public string token;
		public string giftId;
	}
}
