/*
 * Reuses the hall-of-fame parsing types but reads the latest season winners from the game server.
 * Unlike the base class, it keeps every guild of the first season in the reply, in order, and it
 * also copies earned gold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TopSeasonWinnersRequest : HallOfFameRequest
{
	public TopSeasonWinnersRequest()
	{
	}

	protected override WWWRequest CreateWWWRequest ()
	{
		return new WWWGetRequest(GameInfo.ServerUrl + "/seasons/winners"); 
	}

	protected override IEnumerator ProcessResponse (string jsonResponse)
	{
		ThreadedJsonDeserialization<SeasonRanking[]> deserialization = new ThreadedJsonDeserialization<SeasonRanking[]>(jsonResponse);

		while(!deserialization.IsDone())
		{
			yield return null;
		}

		SeasonRanking[] results = deserialization.GetResult();

		// If the reply is null or empty, or its first season has no guilds, Result keeps its
		// previous value.
		if (results != null && results.Length > 0 && results[0].topGuilds.Length > 0)
		{
			Result = new SeasonWinnerInfo[results[0].topGuilds.Length];

			// count advances through Result in step with topGuilds, so three guilds fill indices
			// 0, 1 and 2.
			int count = 0;

			foreach (SeasonRanking.GuildInfo  info in results[0].topGuilds)
			{
				SeasonWinnerInfo winnerInfo = new SeasonWinnerInfo();
				winnerInfo._id				= info.guildId;
				winnerInfo.guildName		= info.guildName;
				winnerInfo.crest			= info.crest;
				winnerInfo.honorPoints		= info.honor;
				winnerInfo.seasonNumber		= results[0].seasonNumber;
				winnerInfo.leaderName		= info.leaderName;
				winnerInfo.topPlayerName	= info.topPlayerName;
				winnerInfo.goldEarned		= info.earnedGold;

				Result[count++] = winnerInfo;
			}
		}
	}

	protected override void ReactOnFailure (string details)
	{
		this.ReactOnFailure(details, GameRequests.TopSeasonWinnersRequest);
	}
}
