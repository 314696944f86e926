/*
 * Fetches one of four leaderboards from the game server and turns the reply into ranking entries
 * exposed through read-only properties. CreateWWWRequest picks the endpoint and verb by
 * RankingType, then ProcessResponse routes the JSON body to the matching parser, which waits on
 * the deserializer by yielding once per frame. Every parser sets Rankings. Global and Regional
 * also set CloseRankings, MyRanking and UpdateServerTime, Guilds sets MyRanking and nulls
 * CloseRankings, and Friends only nulls CloseRankings. Callers should read the properties only
 * after the response coroutine has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class RankingRequest : SingleServerRequest
{
	public RankingRequest(RankingType type)
	{
		RankingType = type;
	}

	/// <summary>
	/// Reply shape for Global and Regional; each string in the arrays is handed whole to
	/// RankingInfo for parsing.
	/// </summary>
	public class RankingRequestResponse
	{	
		public string[] topRanks = null;
		public string[] reallyClosePlayers = null;
		public int yourRank;
		public string timeRankingWasProcessed;	
	}

	public class FriendsRankingRequestResponse
	{
		public string[] players = null;
	}
	
	public class GuildsRankingRequestResponse
	{
		public class GuildInfo
		{
			public string _id;
			public int honorPoints;
			public string guildName;
			public CrestDescription crest;
			public int vaultCredits;
		}

		public GuildInfo[] guilds = null;
		public int yourRank;
	}

	/// <summary>
	/// Holds RankingInfo or GuildRankingInfo instances depending on the type, and is null until a
	/// response has been processed.
	/// </summary>
	public BaseRankingInfo[] Rankings { get; protected set; }
	public BaseRankingInfo[] CloseRankings { get; protected set; }
	public RankingType RankingType { get; protected set; }
	public int MyRanking { get; protected set; }
	public System.DateTime UpdateServerTime { get; protected set; }

	/// <summary>
	/// Body for the Friends request. Slot 0 is the local player and later slots are Game Center
	/// friends in list order; the loop stops once the array is full, even if the list holds more
	/// friends.
	/// </summary>
	private class PlayersIds
	{
		public string token;
		public string[] playersIds;
		public PlayersIds()
		{
			token = PlayerId.Token;
			playersIds = new string[1 + GCManager.Instance.TotalFriendsCount];
			playersIds[0] = GCManager.Instance.LocalPlayerId;

			int i = 1;
			foreach(GameCenterPlayer player in GCManager.Instance.FriendsList)
			{
				if (i >= playersIds.Length) 
					break;
				playersIds[i++] = player.playerId;
			}
		}

		/// <summary>
		/// Appends ", " after each id and then strips the last separator, so local "a" with friends
		/// "b" and "c" gives "a, b, c". The array always has the local slot, so the trim runs every
		/// time.
		/// </summary>
		public static Dictionary<string, string> PostInfo()
		{
			var details = new RankingRequest.PlayersIds();

			Dictionary<string, string> postInfo = new Dictionary<string, string>();
			postInfo.Add("token", details.token);
			
			string ids = string.Empty;
			foreach(string s in details.playersIds)
			{
				ids += s + ", ";
			}
			if (details.playersIds.Length > 0)
			{
				ids = ids.Remove(ids.LastIndexOf(", "));
			}
			
			postInfo.Add("playersIds", ids);
			return postInfo;
		}

	}

	/// <summary>
	/// Returns null for any type not listed, so a new RankingType needs a case here.
	/// </summary>
	protected override WWWRequest CreateWWWRequest()
	{
		switch(RankingType)
		{
		case RankingType.Friends:
			return new WWWPostRequest(GameInfo.ServerUrl + "/rankings/gameCenterFriends", PlayersIds.PostInfo());
		case RankingType.Global:
			return new WWWGetRequest(GameInfo.ServerUrl + "/rankings/global/getTopRanks/player/token/" + PlayerId.Token);		
		case RankingType.Regional:
			// Regional ranks are requested around the player's castle tile, so both coordinates go
			// into the path.
			int x = CacheMap.GetPlayerCastleXY().x;
			int y = CacheMap.GetPlayerCastleXY().y;
			return new WWWGetRequest(GameInfo.ServerUrl + "/rankings/local/getTopRanks/player/token/" + PlayerId.Token + "/x/" + x + "/y/" + y);
		case RankingType.Guilds:
			return new WWWGetRequest(GameInfo.ServerUrl + "/rankings/guild/season/token/" + PlayerId.Token);
		default:
			return null;
		}
	}

	/// <summary>
	/// Starting the parser on the owner and yielding it makes this coroutine end only when parsing
	/// is done. Every type other than Friends and Guilds takes the Global/Regional path.
	/// </summary>
	protected override IEnumerator ProcessResponse(string jsonResponse)
	{
		if (RankingType == RankingType.Friends)
		{
			yield return _owner.StartCoroutine(ProcessFriends(jsonResponse));
		}
		else if (RankingType == RankingType.Guilds)
		{
			yield return _owner.StartCoroutine(ProcessGuilds(jsonResponse));
		}
		else
		{
			yield return _owner.StartCoroutine(ProcessGlobalAndRegional(jsonResponse));
		}
	}

	private IEnumerator ProcessGlobalAndRegional(string jsonResponse)
	{
		ThreadedJsonDeserialization<RankingRequestResponse> deserialization =
			new ThreadedJsonDeserialization<RankingRequestResponse>(jsonResponse);
		while (!deserialization.IsDone())
		{
			yield return null;
		}
		RankingRequestResponse response = deserialization.GetResult();
		
		// An empty neighbour list means the player is unranked and MyRanking is 0. Otherwise the
		// server's zero-based rank is shifted, so yourRank 4 becomes 5.
		MyRanking = (response.reallyClosePlayers.Length == 0 ? 0 : (response.yourRank + 1));
		string[] infos = response.topRanks;
		List<RankingInfo> rankingList = new List<RankingInfo>();
		List<RankingInfo> closeRankingList = new List<RankingInfo>();

		// The neighbour list is built only for a ranked player. Here and below, entries failing
		// IsValid are dropped.
		if (MyRanking > 0 && response.reallyClosePlayers.Length > 0)
		{
			foreach(string rankingInfo in response.reallyClosePlayers)
			{
				var info = new RankingInfo(rankingInfo, RankingType);
				if (info.IsValid)
				{
					closeRankingList.Add(info);
				}
			}
		}

		foreach(string rankingInfo in infos)
		{
			var info = new RankingInfo(rankingInfo, RankingType);
			if (info.IsValid)
			{
				rankingList.Add(info);
			
			}
		}
		
		this.Rankings = rankingList.ToArray();
		this.CloseRankings = closeRankingList.ToArray();

		// Only this path refreshes UpdateServerTime; Friends and Guilds leave the earlier value in
		// place.
		UpdateServerTime = TimeUtil.ParseToDateTime(response.timeRankingWasProcessed);
	}

	private IEnumerator ProcessFriends(string jsonResponse)
	{
		ThreadedJsonDeserialization<FriendsRankingRequestResponse> deserialization =
			new ThreadedJsonDeserialization<FriendsRankingRequestResponse>(jsonResponse);
		while (!deserialization.IsDone())
		{
			yield return null;
		}
		FriendsRankingRequestResponse response = deserialization.GetResult();
		string[] infos = response.players;
		List<RankingInfo> rankingList = new List<RankingInfo>();
		foreach(string rankingInfo in infos)
		{
			var info = new RankingInfo(rankingInfo, RankingType);
			if (info.IsValid)
			{
				rankingList.Add(info);
				
			}
		}
		
		// The Friends list is exposed sorted by Name rather than in server order.
		rankingList.Sort((x,y) => { return x.Name.CompareTo(y.Name); });

		this.Rankings = rankingList.ToArray();
		// There is no neighbour list for friends, so readers must handle a null CloseRankings.
		this.CloseRankings = null;
	}
	
	private IEnumerator ProcessGuilds(string jsonResponse)
	{
		ThreadedJsonDeserialization<GuildsRankingRequestResponse> deserialization =
			new ThreadedJsonDeserialization<GuildsRankingRequestResponse>(jsonResponse);
		while (!deserialization.IsDone())
		{
			yield return null;
		}
		GuildsRankingRequestResponse response = deserialization.GetResult();

		List<GuildRankingInfo> rankingList = new List<GuildRankingInfo> ();
		// Guilds keep server order and none are filtered out; vault credits are converted to a
		// level through the guild table.
		foreach (GuildsRankingRequestResponse.GuildInfo guildInfo in response.guilds)
		{
			var info = new GuildRankingInfo();
			info.Id = guildInfo._id;
			info.Name = guildInfo.guildName;
			info.Honor = guildInfo.honorPoints;
			info.Crest = guildInfo.crest;
			info.VaultLevel = TBTable.Info.Guild.GetGuildVaultLevel(guildInfo.vaultCredits);

			rankingList.Add (info);
		}

		// Unlike the Global path there is no unranked case, so yourRank 0 becomes 1.
		MyRanking = response.yourRank + 1;
		
		this.Rankings = rankingList.ToArray();
		this.CloseRankings = null;
	}
	
	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.RankingRequest);
	}
}
