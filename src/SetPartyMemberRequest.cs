/*
 * Replaces the lineup of the main or defense team on the server. Parameters fills exactly one of
 * currentTeam or defenseTeam and leaves the other null, and the endpoint is chosen by the same
 * flag. Each entry pairs a hero id with its slot index. Nothing is written to the local cache on
 * success.
 */
using UnityEngine;
using System.Linq;
using JsonFx.Json;

public class SetPartyMemberRequest : SingleServerRequest
{
	private Parameters _parameters;

	private bool _isMainTeam = true;
	
	private class Parameters
	{
		public string token;
		public class Entry
		{
			public string completeCharInfoId;
			public int    teamIndex;

			public Entry(string id, int index)
			{
				completeCharInfoId = id;
				teamIndex = index;
			}
		}

		public Entry[] currentTeam;
		public Entry[] defenseTeam;
		
		/// <summary>
		/// For caller-given ids the slot index is the array position, so ["a","b"] gives (a,0) and
		/// (b,1).
		/// </summary>
		public Parameters(string[] newTeam, bool isMainTeam)
		{
			if (isMainTeam) {
				currentTeam = new Entry[newTeam.Length];
				for (int i = 0; i < newTeam.Length; i++) {
					currentTeam[i] = new Entry (newTeam[i], i);
				}
			}
			else {
				defenseTeam = new Entry[newTeam.Length];
				for (int i = 0; i < newTeam.Length; i++) {
					defenseTeam[i] = new Entry (newTeam[i], i);
				}
			}
		}

		/// <summary>
		/// Built from the cached party. Empty NotPlayerType slots are skipped, but entries keep
		/// their original slot index, so [A, empty, B] gives two entries, (idA,0) and (idB,2).
		/// </summary>
		public Parameters(bool isMainTeam)
		{
			CharType[] team = isMainTeam ? CacheTeamInfo.GetPartyMembers() : CacheTeamInfo.GetDefensePartyMembers();
			// Counting first sizes the array to the filled slots only, so the loop below never
			// leaves a null entry.
			int partyCount = team.Where(obj => obj != CharType.NotPlayerType).ToArray().Length;

			if (isMainTeam) {
				currentTeam = new Entry[partyCount];
			}
			else {
				defenseTeam = new Entry[partyCount];
			}

			int teamIndex = 0;
			for (int i = 0; i < team.Length; i++) {
				if (team[i] != CharType.NotPlayerType) {
					var entry = new Entry(CacheTeamInfo.GetHeroId(team[i]), i);
					if (isMainTeam) {
						currentTeam[teamIndex++] = entry;
					}
					else {
						defenseTeam[teamIndex++] = entry;
					}
				}
			}
		}
	}

	public SetPartyMemberRequest(string[] newTeam, bool isMainTeam)
	{
		_isMainTeam = isMainTeam;

		_parameters = new Parameters(newTeam, isMainTeam);
		_parameters.token = PlayerId.Token;
	}

	public SetPartyMemberRequest(bool isMainTeam)
	{
		_isMainTeam = isMainTeam;
		
		_parameters = new Parameters(isMainTeam);
		_parameters.token = PlayerId.Token;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string jsonString = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + GetURL(), jsonString);
	}
	
	private string GetURL()
	{
		if (_isMainTeam)
		{
			return "/players/currentteam/update";
		}
		else
		{
			return "/players/defenseTeam/team/update";
		}
	}
	
	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.SetPartyMembersRequest);
	}
}
