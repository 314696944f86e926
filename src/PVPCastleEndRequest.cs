/*
 * Reports the result of a PvP castle attack. The base class fills the shared battle fields, this
 * class adds the attack statistics, posts to the finish endpoint and deserializes a PvP award. On
 * success the base UpdateCache applies XP, life and the server-reported silver and stone, then
 * honor is adjusted. A win also updates attackers, revenge and honor missions and clears the
 * no-penalty flag. Failures go through the base retry bookkeeping and are reported only once
 * retrying is given up.
 */
using System;
using JsonFx.Json;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PVPCastleEndRequest : BattleEndRequest
{
	private PVPCastleParameters parameters;

	public PVPXPAward xpAward;

	bool won;

	public PVPCastleEndRequest(string id, string revengeId, Dictionary<string, float> remainingLife, string mercenaryId, float remainingMercenaryLife, int totalDefendingHeroes,
		int defendingHeroesKilled, int defenseArchersKilled, int defenseArchersAlive, float castleRemainingLife, bool won, MissionProgress missionProgress, string defenseMercenaryId, float defenseMercenaryLife) : base()
	{
		// Created as the derived type so the base fills the shared fields on this same object, and
		// the cast below recovers it.
		Parameters sharedParameters = new PVPCastleParameters();
		GetBattleParameters(remainingLife, mercenaryId, remainingMercenaryLife, missionProgress, ref sharedParameters);
		parameters = sharedParameters as PVPCastleParameters;

		parameters.playerId = PlayerId.CoreUserId;
		parameters.targetId = id;
		parameters.revengeId = revengeId;
		parameters.totalDefendingHeroes = totalDefendingHeroes;
		parameters.defendingHeroesKilled = defendingHeroesKilled;
		parameters.defenseArchersKilled = defenseArchersKilled;
		parameters.defenseArchersAlive = defenseArchersAlive;
		parameters.castleRemainingLife = castleRemainingLife;
		// The defense mercenary entry is set only when an id is given and stays null otherwise.
		if(!string.IsNullOrEmpty(defenseMercenaryId)) {
			parameters.remainingMercenaryDefenseLife = new PVPCastleParameters.RemainingLife();
			parameters.remainingMercenaryDefenseLife.charId = defenseMercenaryId;
			parameters.remainingMercenaryDefenseLife.life = defenseMercenaryLife;
		}
		this.won = won;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string jsonParameters = JsonWriter.Serialize(parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/pvp/attack/finish", jsonParameters);
	}

	protected override IEnumerator ProcessResponse(string jsonResponse)
	{
		ThreadedJsonDeserialization<PVPXPAward> deserialization = new ThreadedJsonDeserialization<PVPXPAward>(jsonResponse);
		while (!deserialization.IsDone())
			yield return null;
		
		xpAward = deserialization.GetResult();
	}

	protected override void UpdateCacheOnSuccess()
	{
		// Silver and stone come from the server's award, not from client counts.
		UpdateCache(xpAward, parameters, xpAward.collectedResources.silver, xpAward.collectedResources.stone);

		if (xpAward != null && xpAward.gainedHonor != null)
		{
			// Honor is clamped at zero; 5 plus a gain of -8 gives 0.
			CentralCache.info.honor = Math.Max(0, CentralCache.info.honor + xpAward.gainedHonor.TotalHonor);
		}

		if (won) {
			CacheAttackers.UpdateCache(parameters.revengeId);
			// Reports the player's current honor as mission progress.
			CacheMission.TryReportManagementProgress(CachePVP.GetPlayerHonor(), MissionPlayer.Objectives.Honor);
			if( !string.IsNullOrEmpty( parameters.revengeId ) ) {
				CacheMission.TryReportManagementProgress(1, MissionPlayer.Objectives.Revenge);
			}
			BattlePendingData battlePendingData = new BattlePendingData();
			// Clears the no-penalty flag that PVPCastleStartRequest sets when an attack starts
			// successfully.
			battlePendingData.ClearPVPNotPenalizePlayer();
		}
	}

	protected override void ReactOnFailure(string details)
	{
		UpdateAttemptParams(details);

		// While GiveUpRetry is false the failure is not reported, leaving the caller to wait and
		// retry.
		if (GiveUpRetry) {
			ReactOnFailure(details, GameRequests.PVPCastleEndRequest, 0);
		}
	}

	public class PVPCastleParameters : Parameters
	{
		public string playerId;
		public string revengeId;
		public string targetId;
		public int totalDefendingHeroes;
		public int defendingHeroesKilled;
		public int defenseArchersKilled;
		public int defenseArchersAlive;
		public RemainingLife remainingMercenaryDefenseLife;
		public float castleRemainingLife;
	}
}
