/*
 * Two requests that finish a hero's armory training at once; they differ only in the endpoint, the
 * analytics event they log and the failure code they report. Their shared base parses the reply on
 * a background thread while yielding each frame. It then charges the price, marks the training
 * complete and applies the returned exchange ratios and player level to the caches. Each subclass
 * logs first and then calls the base update, which reads the parsed response.
 */
using System.Collections.Generic;
using P31RestKit;
using UnityEngine;

/// <summary>
/// Instantly completes the training
/// </summary>
public class CompleteGoldHeroTrainingRequest : CompleteHeroTrainingRequest
{
    public CompleteGoldHeroTrainingRequest(string charId, Price price) : base(charId, price)
    {
    }

    protected override string Url
    {
        get { return "/players/buildings/armory/training/premium"; }
    }

    protected override void UpdateCacheOnSuccess()
    {
        // Analytics is logged only for gold payments; other currencies skip the log but still
        // update the caches.
        if (_price.currency == Currency.Gold)
        {
            SchemaCharacter.InternalCharInfo heroInfo = CacheTeamInfo.GetCharInfoById(_parameters.charId);
            // Adding one reports the level the training reaches, so a level 4 hero is logged as 5.
            AnalyticsManager.Instance.Logger.LogTrainHero(heroInfo.charType, heroInfo.level + 1, _price);
        }
		
        base.UpdateCacheOnSuccess();
    }
    
    protected override void ReactOnFailure(string details)
    {
        ReactOnFailure(details, GameRequests.CompleteGoldHeroTrainingRequest);
    }
}

public abstract class CompleteHeroTrainingRequest : TrainHeroRequest
{
    protected Response _response;
    public class Response
    {
        public SchemaExchange exchange;
		public SchemaPlayer.PlayerLevel playerLevel;
    }
    
    public CompleteHeroTrainingRequest(string charId, Price price) : base(charId, price)
    {
    }

	protected override System.Collections.IEnumerator ProcessResponse(string jsonResponse)
	{			
		ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
		
		// Checks once per frame until deserialization finishes, so parsing doesn't stall the main
		// thread.
		while (!deserialization.IsDone())
		{
			yield return null;
		}
		_response = deserialization.GetResult();
	}
				
    /// <summary>
    /// Reads _response, so it relies on ProcessResponse having stored a result.
    /// </summary>
    protected override void UpdateCacheOnSuccess()
    {
        CacheTeamInfo.Pay(_price, false);
        CacheTrainHeroInfo.CompleteHeroTraining(_parameters.charId);
        CacheHomeCastle.NotifyExchangeRatiosReloaded(_response.exchange);
		CacheTeamInfo.SetPlayerLevelAndPercentage(_response.playerLevel.level, _response.playerLevel.xpRatio);
	}
}

/// <summary>
/// Instantly completes the training
/// </summary>
public class CompleteHurryHeroTrainingRequest : CompleteHeroTrainingRequest
{
    public CompleteHurryHeroTrainingRequest(string charId, Price price) : base(charId, price)
    {
    }

    protected override string Url
    {
        get { return "/players/buildings/armory/training/instantly"; }
    }

    protected override void UpdateCacheOnSuccess()
    {
        // Logs only while cached training info exists; the base update runs either way.
        if(CacheTrainHeroInfo.GetTrainHeroInfo() != null)
        {
            SchemaCharacter.InternalCharInfo heroInfo = CacheTeamInfo.GetCharInfoById(_parameters.charId);
            AnalyticsManager.Instance.Logger.LogTrainHeroHurry(heroInfo.charType, heroInfo.level + 1, _price);
        }
		
        base.UpdateCacheOnSuccess();
    }
    
    protected override void ReactOnFailure(string details)
    {
        ReactOnFailure(details, GameRequests.CompleteHurryTrainingRequest);
    }
}
