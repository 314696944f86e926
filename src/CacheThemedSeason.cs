/*
 * Holds the active themed season id and banner address read from the login response, and answers
 * event questions by looking that id up in the event table. When the id has no event entry, each
 * lookup falls back to a default (neutral element, multiplier 1, no set, no pet, invalid region).
 * UpdateCurrentSeason later replaces the id from the guild season info.
 */
using UnityEngine;
using System;

public class CacheThemedSeason
{

    /// <summary>
    /// 0 is the id before Init runs; GetCurrentWeather maps it to Weather.None.
    /// </summary>
    private static int _currentThemedId = 0;
    private static string _bannerUrl = string.Empty;
    
    public static void Init( LoginRequest.LoginResponse loginResponse )
    {
        _currentThemedId = loginResponse.player.season.themedId;

        _bannerUrl = loginResponse.banners.season;                 
    }

    public static string GetBanner ()
    {
        return _bannerUrl;
    }

	public static int GetCurrentEventId()
    {
		return _currentThemedId;
    }

    public static DamageElement GetCurrentEventElement ()
    {
        SchemaTBTableEvents.EventInfo info = TBTable.Info.Events.GetEventInfo(_currentThemedId);
        if (info != null)
        {
            return info.element;
        }
        return DamageElement.Neutral;
	}

	public static float GetCurrentEventSetMultiplier()
	{
		SchemaTBTableEvents.EventInfo info = TBTable.Info.Events.GetEventInfo(_currentThemedId);
		if (info != null)
		{
			return info.setMultiplier;
		}
		// 1 is the neutral multiplier when no event entry exists.
		return 1;
	}

    public static Weather GetCurrentWeather()
    {
        // Weather comes from this fixed switch rather than the event table, so ids 1 to 5 give
        // event weather even without an event entry, and any other id gives None.
        switch (_currentThemedId)
        {
            case 1:
                return Weather.EventDruidic;
            case 2:
                return Weather.EventFire;
            case 3:
                return Weather.EventAir;
            case 4:
                return Weather.EventElectric;
            case 5:
                return Weather.EventIce;                
        }
        return Weather.None;
    }
    
    public static ItemSet GetCurrentEventItemSet()
    {
        SchemaTBTableEvents.EventInfo info = TBTable.Info.Events.GetEventInfo(_currentThemedId);
        if (info != null)
        {
            return info.set;
        }
        return ItemSet.None;
    }

    public static PetType GetCurrentEventPet()
    {
		SchemaTBTableEvents.EventInfo info = TBTable.Info.Events.GetEventInfo(_currentThemedId);
        if (info != null)
        {
			// The event's set needs a matching pet-shop entry, because Array.Find returns null
			// when none matches.
			return Array.Find( TBTable.Info.Set.Pets.pets, (SchemaTBTableBuilding.SchemaPetshop obj) => obj.set == info.set ).petType;

        }

        return PetType.Invalid;
    }

    public static Stage GetCurrentEventRegion()
    {
        SchemaTBTableEvents.EventInfo info = TBTable.Info.Events.GetEventInfo(_currentThemedId);
        if (info != null)
        {
            return info.regionLoot;
        }
        return Stage.Invalid;
    }

    public static void UpdateCurrentSeason()
    {
        // Only the id changes; the banner keeps the value it got at login.
        if (_currentThemedId != CacheGuildInternal.SeasonInfo.themedId)
            _currentThemedId = CacheGuildInternal.SeasonInfo.themedId;
    }
}
