/*
 * Starts a PvP castle attack by posting the target, revenge id and bombard mode, then deserializes
 * the battle descriptor and stamps the revenge id on it. Known refusal codes set the descriptor to
 * null with a readable failureReason, and other errors go to the generic handler. On success it
 * breaks the player's own peace treaty, records a catapult shot when bombarding and sets the
 * no-penalty flag.
 */
using System;
using JsonFx.Json;
using System.Collections.Generic;
using System.Collections;

public class PVPCastleStartRequest : SingleServerRequest
{
	private Parameters parameters;
	public IngameModePVPCastleDescriptor descriptor;	

	public string failureReason;

	public PVPCastleStartRequest(string id, string revengeId, bool bombard) : base() {
		parameters = new Parameters();
		parameters.token = PlayerId.Token;
		parameters.targetId = id;
		parameters.revengeId = revengeId;
		// Bombard becomes "on" or "off"; UpdateCacheOnSuccess checks for "on".
		parameters.mode = (bombard ? "on" : "off");
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string jsonParameters = JsonWriter.Serialize(parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/pvp/attack/start/", jsonParameters);
	}

	protected override IEnumerator ProcessResponse(string jsonResponse)
	{
		ThreadedJsonDeserialization<IngameModePVPCastleDescriptor> deserialization = new ThreadedJsonDeserialization<IngameModePVPCastleDescriptor>(jsonResponse);
		while (!deserialization.IsDone())
			yield return null;

		descriptor = deserialization.GetResult();
		// The revenge id is not taken from the response; it is copied from the request.
		descriptor.revengeId = parameters.revengeId;
	}

	protected override void ReactOnFailure(string details)
	{
		// Codes are matched as substrings in this order, and the first match wins.
		if (details.Contains("615")) 
		{
			descriptor = null;
			failureReason = "This kingdom cannot be attacked due to a Peace Treaty.";    
		} 
		else if (details.Contains("626")) 
		{
			descriptor = null;
			failureReason = "Target player is online.";    
		} 
		else if (details.Contains("627")) 
		{
			descriptor = null;
			failureReason = "This kingdom is under attack already.";    
		} 
		else if (details.Contains("644")) 
		{
			descriptor = null;
			failureReason = "This kingdom offers no challenge to our champions.";
		}
		else if (details.Contains("677")) 
		{
			descriptor = null;
			failureReason = "This kingdom is our ally.";
		}
		else
		{
			ReactOnFailure(details, GameRequests.PVPCastleStartRequest, 0);
		}
	}

	protected override void UpdateCacheOnSuccess()
	{
		// Starting an attack ends any active peace treaty of the attacker.
		CachePeaceTreaties.BreakPeaceTreaty();

		if(parameters.mode == "on")
		{
			CachePVP.ShootCatapult();
			CacheMission.TryReportManagementProgress(1, MissionPlayer.Objectives.Catapult);
		}

		BattlePendingData battlePendingData = new BattlePendingData();
		battlePendingData.SetPVPNotPenalizePlayer();
	}

	public class Parameters
	{
		public string targetId;
		public string token;
		public string revengeId;
		public string mode;
	}
}
