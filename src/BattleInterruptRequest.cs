/*
 * Reports an interrupted PvP battle to the server with each character's remaining life and, when a
 * mercenary was hired, that mercenary's life too. The constructor builds one of two payload
 * shapes, and CreateWWWRequest serializes whichever one was filled.
 */
using JsonFx.Json;
using System.Collections.Generic;
using UnityEngine;

public class BattleInterruptRequest : SingleServerRequest
{
	private Parameters parameters;
	private ParametersComplete parametersComplete;

	/// <summary>
	/// After construction exactly one of parameters and parametersComplete is non-null. An empty
	/// mercenary id selects the plain shape.
	/// </summary>
	public BattleInterruptRequest(Dictionary<string, float> remainingLife, string mercenaryId, float remainingMercenaryLife) : base() {
		if (string.IsNullOrEmpty(mercenaryId)) {
			parameters = new Parameters();
			SetParameters(parameters, remainingLife);
		}
		else {
			parametersComplete = new ParametersComplete();
			parametersComplete.remainingMercenaryLife = new RemainingLife();
			parametersComplete.remainingMercenaryLife.charId = mercenaryId;
			parametersComplete.remainingMercenaryLife.life = remainingMercenaryLife;
			SetParameters(parametersComplete, remainingLife);
		}
	}

	private void SetParameters(Parameters sharedParameters, Dictionary<string, float> remainingLife) {
		sharedParameters._id = PlayerId.CoreUserId;
		// The array is sized to the full count, but entries with an empty key are skipped. Three
		// entries with one empty key therefore leave the last slot null.
		sharedParameters.remainingLife = new RemainingLife[remainingLife.Count];
		int index = 0;
		foreach (KeyValuePair<string, float> remainingLifeEntry in remainingLife)
		{
			if ( !string.IsNullOrEmpty(remainingLifeEntry.Key) ) {
				sharedParameters.remainingLife[index] = new RemainingLife();
				sharedParameters.remainingLife[index].charId = remainingLifeEntry.Key;
				sharedParameters.remainingLife[index].life = remainingLifeEntry.Value;
				index++;
			}
		}
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string jsonParameters = string.Empty;
		// A null plain payload means the mercenary variant was built.
		if (parameters != null ) {
			jsonParameters = JsonWriter.Serialize(parameters);
		} else {
			jsonParameters = JsonWriter.Serialize(parametersComplete);
		}
		return new WWWPostRequest(GameInfo.ServerUrl + "/pvp/battleinterrupt", jsonParameters);
	}

	protected override void ReactOnFailure(string details) {
		ReactOnFailure(details, GameRequests.BattleInterruptRequest, 0);
	}

	public class RemainingLife
	{
		public string charId;
		public float life;
	}
	
	/// <summary>
	/// Adds the mercenary field to the base payload, so the serialized JSON carries one extra key.
	/// </summary>
	public class ParametersComplete : Parameters
	{
		public RemainingLife remainingMercenaryLife;
	}


	public class Parameters
	{
		public string _id;
		public RemainingLife[] remainingLife;
	}
}
