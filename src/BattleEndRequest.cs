/*
 * Base class for end-of-battle requests. It fills the shared payload (token, each character's
 * remaining life, mercenary life, mission progress), applies the battle result to local caches,
 * and decides whether a failed send should be retried. Subclasses call GetBattleParameters in
 * their constructor and UpdateAttemptParams from ReactOnFailure. Callers then read GiveUpRetry and
 * wait through WaitBeforeRetry before sending again. The attempt counter is static, so it is
 * shared by every instance. It goes up each time parameters are built and is reset on a successful
 * cache update or when retrying is given up.
 */
using System;
using JsonFx.Json;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class BattleEndRequest : SingleServerRequest
{
	private const int MAX_ATTEMPTS = 30;
	private const float ATTEMPT_DELAY = 4f;

    /// <summary>
    /// Static so the count carries over to each new request object built for a retry; it is
    /// compared against MAX_ATTEMPTS (30).
    /// </summary>
    private static int ATTEMPT = 0;

	/// <summary>
	/// Set when the last failure matched the 404 patterns; it selects the 4-second wait in
	/// WaitBeforeRetry.
	/// </summary>
	private bool _isError404;

	public bool GiveUpRetry { get; private set; }

	public BattleEndRequest() : base()
	{}

	/// <summary>
	/// Subclasses pass an instance of their own derived parameters type by ref and cast it back
	/// afterwards, so these shared fields end up on the object they serialize.
	/// </summary>
	protected void GetBattleParameters(Dictionary<string, float> remainingLife, string mercenaryId, float remainingMercenaryLife, MissionProgress missionProgress, ref BattleEndRequest.Parameters parameters) {
		parameters.token = PlayerId.Token;
		parameters.missionProgress = missionProgress;
		// One slot per dictionary entry, filled in the dictionary's enumeration order.
		parameters.remainingLife = new BattleEndRequest.Parameters.RemainingLife[remainingLife.Count];
		int index = 0;
		foreach (KeyValuePair<string, float> remainingLifeEntry in remainingLife)
		{
			parameters.remainingLife[index] = new Parameters.RemainingLife();
			parameters.remainingLife[index].charId = remainingLifeEntry.Key;
			parameters.remainingLife[index].life = remainingLifeEntry.Value;
			index++;
		}

		parameters.remainingMercenaryLife = new Parameters.RemainingLife();
		parameters.remainingMercenaryLife.charId = mercenaryId;
		parameters.remainingMercenaryLife.life = remainingMercenaryLife;

		// Each fresh build clears the retry flags and counts as one more attempt.
		_isError404 = false;
		GiveUpRetry = false;
        ATTEMPT++;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		// Posts an empty body to the server root; each subclass overrides this with its own
		// endpoint and payload.
		return new WWWPostRequest(GameInfo.ServerUrl, string.Empty);
	}

	public void UpdateCache(XPAward xpAward, BattleEndRequest.Parameters parameters, int silver, int stone)
	{
        // A successful result ends the retry sequence, so the next battle starts counting from
        // zero.
        ATTEMPT = 0;

		TeamInformation teamInfo = CacheTeamInfo.GetTeamInformation();
		// Levels, character life and currency are applied only when an award came back, while
		// mercenary life below is applied either way.
		if (xpAward != null)
		{
			if (xpAward.awardForChar != null)
			{
				foreach (XPAwardForChar charAward in xpAward.awardForChar)
				{
					if (charAward != null)
					{
						CacheTeamInfo.SetCharLevel(charAward._id, charAward.final.level, charAward.final.xp);
					}
				}
			}
			if (xpAward.awardForPet != null && teamInfo.HasPet())
			{
				CacheTeamInfo.SetPetLevel(teamInfo.pet.petType, xpAward.awardForPet.final.level, xpAward.awardForPet.final.xp);
			}

			if (xpAward.playerLevel != null)
				CacheTeamInfo.SetPlayerLevelAndPercentage(xpAward.playerLevel.level, xpAward.playerLevel.xpRatio);

			for (int i = 0; i < parameters.remainingLife.Length; i++) {
				CacheTeamInfo.SetCharLife(parameters.remainingLife[i].charId, parameters.remainingLife[i].life);
			}

			CacheTeamInfo.AddCurrency(Currency.Silver, silver);
			CacheTeamInfo.AddCurrency(Currency.Stone, stone);
		}

		if (parameters != null && parameters.remainingMercenaryLife != null && !string.IsNullOrEmpty(parameters.remainingMercenaryLife.charId))
			CacheMercenaries.SetHiredMercenaryLife(parameters.remainingMercenaryLife.life);
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.BattleEndRequest, 0);
	}

	protected void UpdateAttemptParams(string details)
	{
		// After 30 attempts retrying stops and the counter is reset for the next request.
		if (ATTEMPT >= MAX_ATTEMPTS)
		{
			GiveUpRetry = true;
			ATTEMPT = 0;
			return;
		}

		// 408 is tested before 404, so a message matching both is treated as a timeout and retried
		// with no delay.
		if (details.Contains("408") || details.StartsWith(WWWRequest.errorMessage408))
		{
			_isError404 = false;
		}
		else if (details.Contains("404") || details.StartsWith(WWWRequest.errorMessage404[0]) || details.StartsWith(WWWRequest.errorMessage404[1]) || details.StartsWith(WWWRequest.errorMessage404[2]))
		{
			_isError404 = true;
		}
		else
		{
			// Any error that is neither a timeout nor a 404 stops retrying at once.
			GiveUpRetry = true;
		}
	}

	public IEnumerator WaitBeforeRetry()
	{
		// A 404 waits 4 seconds. Otherwise it waits 0 seconds, which still yields once before the
		// retry.
		float seconds = _isError404 ? ATTEMPT_DELAY : 0f;
		yield return new WaitForSeconds(seconds);
	}

	/// <summary>
	/// Shared JSON payload; the subclasses derive from it to add their own fields.
	/// </summary>
	public class Parameters
	{
		public string token;
		public RemainingLife[] remainingLife;
		public RemainingLife remainingMercenaryLife;
		public MissionProgress missionProgress;

		public class RemainingLife
		{
			public string charId;
			public float life;
		}
	}
}
