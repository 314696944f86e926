/// <summary>
/// Requests the player's own guild, vault gifts and season report, sending the version number the
/// client holds. A reply starting with OK is treated as unchanged: every output is cleared and
/// HasChanges is false. Any other reply is deserialized into Response and copied out with
/// HasChanges true. Failures reach the base handler only when desync-on-failure was asked for,
/// either in the constructor or later through SetDesyncOnFailure.
/// </summary>
public class GetDetailsPlayerGuildRequest: SingleServerRequest
{
	public GetDetailsPlayerGuildRequest(int currentVersion, bool desyncOnFailure = false)
	{
		_desyncOnFailure = desyncOnFailure;
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.versionControl = currentVersion;
	}

	public void SetDesyncOnFailure()
	{
		_desyncOnFailure = true;
	}

	public bool HasChanges { get; protected set; }
	
	public PlayerGuildDetailedInfo GuildInfo { get; protected set; }

	public GuildVaultGiftDescription[] VaultGifts { get; protected set; }

	public MemberSeasonReport[] SeasonReport { get; protected set; }
	
	private Parameters _parameters;
	private bool _desyncOnFailure;

	protected override WWWRequest CreateWWWRequest()
	{
		string parametersJson = JsonFx.Json.JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/guilds/info", parametersJson);
	}

	protected override System.Collections.IEnumerator ProcessResponse(string jsonResponse)
	{
		if (jsonResponse.StartsWith("OK"))
		{
			HasChanges = false;
			GuildInfo = null;
			VaultGifts = null;
			SeasonReport = null;
			yield break;
		}
		
		var deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
		while (!deserialization.IsDone())
		{
			yield return null;
		}
		var response = deserialization.GetResult();

		PlayerGuildDetailedInfo playerGuildInfo = response.guild;

		if (playerGuildInfo != null)
		{
			// A guild with a null or empty id is treated as no guild, so GuildInfo ends up null
			// while HasChanges is still true, unlike the OK case where HasChanges is false.
			if (string.IsNullOrEmpty(playerGuildInfo.id))
			{
				playerGuildInfo = null;
			}
			else
			{
				// Roles are stamped from list membership and a negative minimum honor is clamped
				// to zero, the same as in GetDetailsGuildRequest.
				playerGuildInfo.leader.Role = GuildMemberRole.Leader;
				foreach (var member in playerGuildInfo.guardians)
					member.Role = GuildMemberRole.Guardian;
				foreach (var member in playerGuildInfo.ordinaries)
					member.Role = GuildMemberRole.Ordinary;
				
				if (playerGuildInfo.MinimumHonor < 0)
				{
					playerGuildInfo.MinimumHonor = 0;
				}
			}
		}

		VaultGifts = response.vaultGifts;
		HasChanges = true;
		GuildInfo = playerGuildInfo;
		SeasonReport = response.report;
	}

	protected override void ReactOnFailure(string details)
	{
		// Without the flag the failure is dropped silently and the outputs are left unchanged.
		if (_desyncOnFailure)
		{
			ReactOnFailure(details, GameRequests.GetDetailsGuildRequest);
		}
	}

	private class Parameters
	{
		public string token;
		public int versionControl;
	}

	public class Response
	{
		public PlayerGuildDetailedInfo guild;
		public MemberSeasonReport[] report;
		public GuildVaultGiftDescription[] vaultGifts;
	}
}
