/*
 * Starts a quest with a GET carrying the token and quest id, then deserializes the response in two
 * passes. The first pass reads only the mode, and the second parses the same JSON again as that
 * mode's descriptor type. The result comes back through a Container because a coroutine cannot
 * return a value, and its level is replaced with the level the caller supplied. Known failure
 * codes set the descriptor to null with a readable reason.
 */
using System;
using JsonFx.Json;
using System.Collections;
using UnityEngine;

public class QuestStartRequest : SingleServerRequest
{
	private string id;
	public IngameModeDescriptor descriptor;
	public string failureReason;

	/// <summary>
	/// Written onto the descriptor after deserialization, overriding the level that was parsed.
	/// </summary>
	private int _previousLevel = 0;

	public QuestStartRequest(string id, int previousLevel) : base() {
		this.id = id;
		// Stays null unless a known failure code is seen.
		failureReason = null;
		_previousLevel = previousLevel;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string url = GameInfo.ServerUrl + "/quests/start/token/" + PlayerId.Token + "/" + id;
		return new WWWGetRequest(url);
	}

	protected override IEnumerator ProcessResponse(string jsonResponse)
	{
		Container<IngameModeDescriptor> resultContainer = new Container<IngameModeDescriptor>();
		// Waits for the nested coroutine, which runs on the base class's _owner.
		yield return _owner.StartCoroutine(DeserializeDescriptor(jsonResponse, resultContainer));
		descriptor = resultContainer.value;
		descriptor.level = _previousLevel;
	}
	
	private IEnumerator DeserializeDescriptor(string json, Container<IngameModeDescriptor> resultContainer) {
		ThreadedJsonDeserialization<IngameModeDescriptor> deserialization = new ThreadedJsonDeserialization<IngameModeDescriptor>(json);
		while (!deserialization.IsDone())
			yield return null;
		
		// The base type is used only to read the mode; the JSON is parsed again in full below.
		IngameMode mode = deserialization.GetResult().mode;
		// Each mode maps to its own descriptor subtype, so fields found only on that subtype are
		// filled.
		switch (mode) {
		case IngameMode.Boss:
			yield return _owner.StartCoroutine(DeserializeDescriptorGivenType<IngameModeBossDescriptor>(json, resultContainer));
			break;
		case IngameMode.Carry:
			yield return _owner.StartCoroutine(DeserializeDescriptorGivenType<IngameModeCarryDescriptor>(json, resultContainer));
			break;
		case IngameMode.Defense:
			yield return _owner.StartCoroutine(DeserializeDescriptorGivenType<IngameModeDefenseDescriptor>(json, resultContainer));
			break;
		case IngameMode.Empty:
			yield return _owner.StartCoroutine(DeserializeDescriptorGivenType<IngameModeEmptyDescriptor>(json, resultContainer));
			break;
		case IngameMode.Escort:
			yield return _owner.StartCoroutine(DeserializeDescriptorGivenType<IngameModeEscortDescriptor>(json, resultContainer));
			break;
		case IngameMode.HackAndSlash:
			yield return _owner.StartCoroutine(DeserializeDescriptorGivenType<IngameModeHackAndSlashDescriptor>(json, resultContainer));
			break;
		case IngameMode.HomeCastle:
			yield return _owner.StartCoroutine(DeserializeDescriptorGivenType<IngameModeHomeCastleDescriptor>(json, resultContainer));
			break;
		case IngameMode.PVP:
			yield return _owner.StartCoroutine(DeserializeDescriptorGivenType<IngameModePVPDescriptor>(json, resultContainer));
			break;
		case IngameMode.PVPCastle:
			yield return _owner.StartCoroutine(DeserializeDescriptorGivenType<IngameModePVPCastleDescriptor>(json, resultContainer));
			break;
		case IngameMode.Barbarian:
			yield return _owner.StartCoroutine(DeserializeDescriptorGivenType<IngameModeBarbarianDescriptor>(json, resultContainer));
			break;
		// An unknown mode logs an error and leaves the container value null.
		default:
			Debug.LogError("DeserializeDescriptor does not know mode " + mode );
			yield break;
		}
	}

	/// <summary>
	/// T is constrained to the base descriptor type so its result can be stored in the shared
	/// container.
	/// </summary>
	private static IEnumerator DeserializeDescriptorGivenType<T>(string json, Container<IngameModeDescriptor> resultContainer) where T : IngameModeDescriptor {
		ThreadedJsonDeserialization<T> deserialization = new ThreadedJsonDeserialization<T>(json); 
		while (!deserialization.IsDone())
			yield return null;

		resultContainer.value = deserialization.GetResult();
	}

	protected override void ReactOnFailure(string details) {
		// 635, 625 and 602 are all treated as the quest already being in use.
		if (details.Contains("635") || details.Contains("625") || details.Contains("602"))
		{
			descriptor = null;			
			Debug.Log("Quest in Use!");
			failureReason = "Other heroes are already attacking these monsters.";
		}
		else if (details.Contains("676"))
		{
			descriptor = null;			
			Debug.Log("Quest expired!");
			failureReason = "Other heroes are already attacking these monsters.";
		}
		else 
		{	
			ReactOnFailure(details, GameRequests.QuestStartRequest, 0);
		}
	}
}
