/*
 * Reports a finished quest. The base class fills the shared battle fields, this class adds the
 * quest id, outcome and collected currencies, posts to the finish endpoint and deserializes an XP
 * award. On success the base UpdateCache runs with the client-reported silver and stone. Failures
 * follow the base retry rule.
 */
using System.Collections.Generic;
using System.Collections;
using JsonFx.Json;
using UnityEngine;

public class QuestEndRequest : BattleEndRequest
{
	private QuestParameters parameters;

	public XPAward xpAward;

	public QuestEndRequest(string questId, bool won, Dictionary<string, float> remainingLife, string mercenaryId, float remainingMercenaryLife, int silverCollected, int goldCollected, int stoneCollected, MissionProgress missionProgress) : base()
	{
		// Built as the derived type so the base fills shared fields on the object that is later
		// serialized.
		Parameters sharedParameters = new QuestParameters();
		GetBattleParameters(remainingLife, mercenaryId, remainingMercenaryLife, missionProgress, ref sharedParameters);
		parameters = sharedParameters as QuestParameters;
		parameters.questId = questId;
		parameters.won = won;
		parameters.silverCollected = silverCollected;
		// Gold is sent to the server, but UpdateCacheOnSuccess passes only silver and stone to the
		// local cache.
		parameters.goldCollected = goldCollected;
		parameters.stoneCollected = stoneCollected;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string jsonParameters = JsonWriter.Serialize(parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/quests/finish", jsonParameters);
	}

	protected override IEnumerator ProcessResponse(string jsonResponse)
	{
		ThreadedJsonDeserialization<XPAward> deserialization = new ThreadedJsonDeserialization<XPAward>(jsonResponse);
		while (!deserialization.IsDone())
			yield return null;
		
		xpAward = deserialization.GetResult();
	}

	protected override void UpdateCacheOnSuccess()
	{
		// Unlike the PvP end request, currency added locally comes from the client's own collected
		// counts.
		UpdateCache(xpAward, parameters, parameters.silverCollected, parameters.stoneCollected);
	}

	protected override void ReactOnFailure(string details)
	{
		UpdateAttemptParams(details);

		// A failure is reported only after the base rules give up; otherwise the caller retries.
		if (GiveUpRetry) {
			ReactOnFailure(details, GameRequests.QuestEndRequest, 0);
		}
	}

	public class QuestParameters : BattleEndRequest.Parameters
	{
		public string questId;
		public bool won;
		public int silverCollected;
		public int goldCollected;
		public int stoneCollected;
	}
}
