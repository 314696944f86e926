/*
 * Downloads season rankings from the CDN and reduces each season to its first listed guild, stored
 * as a SeasonWinnerInfo in Result. ProcessResponse waits on a threaded deserialization, then
 * builds the list. SeasonRanking is protected so that TopSeasonWinnersRequest can reuse the same
 * parsing types.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HallOfFameRequest : SingleServerRequest 
{
	public SeasonWinnerInfo[] Result { get; protected set; }
	
	protected class SeasonRanking 
	{
		public class GuildInfo
		{
			public string guildId;
			public string guildName;
			public string leaderName;
			public string topPlayerName;
			public int honor;
			public CrestDescription crest;
			public int earnedGold;
		}
		
		public int 				seasonNumber;
		public GuildInfo[]		topGuilds;
	}
	
	protected override WWWRequest CreateWWWRequest ()
	{
		return new WWWGetRequest(GameInfo.CDNUrl + "/seasons/hallOfFame"); 
	}
	
	protected override IEnumerator ProcessResponse (string jsonResponse)
	{
		ThreadedJsonDeserialization<SeasonRanking[]> deserialization = new ThreadedJsonDeserialization<SeasonRanking[]>(jsonResponse);
		
		while(!deserialization.IsDone())
		{
			yield return null;
		}
		
		SeasonRanking[] results = deserialization.GetResult();
		
		// If parsing yields null, Result keeps its previous value.
		if (results != null)
		{
			List<SeasonWinnerInfo> newResults = new List<SeasonWinnerInfo>();

			foreach (SeasonRanking result in results)
			{
				// A season with an empty topGuilds list adds no entry, so Result can be shorter
				// than the reply; earnedGold is not copied here.
				if (result.topGuilds.Length > 0)
				{
					SeasonWinnerInfo winnerInfo = new SeasonWinnerInfo();
					winnerInfo._id				= result.topGuilds[0].guildId;
					winnerInfo.guildName		= result.topGuilds[0].guildName;
					winnerInfo.crest			= result.topGuilds[0].crest;
					winnerInfo.honorPoints		= result.topGuilds[0].honor;
					winnerInfo.seasonNumber		= result.seasonNumber;
					winnerInfo.leaderName		= result.topGuilds[0].leaderName;
					winnerInfo.topPlayerName	= result.topGuilds[0].topPlayerName;

					newResults.Add(winnerInfo);
				}
			}

			Result = newResults.ToArray();
		}
	}
	
	protected override void ReactOnFailure (string details)
	{
		this.ReactOnFailure(details, GameRequests.HallOfFameRequest);
	}
}
