/*
 * Static lookup of display text for each WarmasterResearch: a short name, an empty summary, and
 * templates describing the current and the next level. `researches` lists seven values. GetName
 * also covers Fortress, Spell and Trap, which the other three methods answer with null, and every
 * method returns null for any value it does not list.
 */
using UnityEngine;


public class WarmasterResearchUtil
{
	/// <summary>
	/// Seven researches, in the order given here; Fortress, Spell and Trap, which GetName names,
	/// are not in it.
	/// </summary>
	public static readonly WarmasterResearch[] researches = new WarmasterResearch[]
	{
		WarmasterResearch.Archer, 
		WarmasterResearch.Tower, 
		WarmasterResearch.Catapult, 
		WarmasterResearch.Gate, 
		
		WarmasterResearch.SafeResources,
		WarmasterResearch.WorldMapSpeed,
		WarmasterResearch.FastTravel
	};		
	
	public static string GetName(WarmasterResearch research)
	{
		switch(research)
		{
		case WarmasterResearch.Archer:
			return "Archers";
		case WarmasterResearch.Catapult:
			return "Catapult";
		case WarmasterResearch.Fortress:
			return "Fortress";
		case WarmasterResearch.Gate:
			return "Gate";
		case WarmasterResearch.SafeResources:
			return "Safe";
		case WarmasterResearch.Spell:
			return "Spell";
		case WarmasterResearch.Trap:
			return "Trap";
		case WarmasterResearch.WorldMapSpeed:
			return "Map Speed";
		case WarmasterResearch.Tower:
			return "Tower";
		case WarmasterResearch.FastTravel:
			return "Fast Travel";
		default: 
			return null;
		}
	}
	
	/// <summary>
	/// Each listed research maps to an empty string, so a listed value gives empty text while an
	/// unlisted one gives null.
	/// </summary>
	public static string GetSummaryDescription(WarmasterResearch research)
	{
		switch(research)
		{
		case WarmasterResearch.Archer:
			return "";
		case WarmasterResearch.Catapult:
			return "";
		case WarmasterResearch.Gate:
			return "";
		case WarmasterResearch.SafeResources:
			return "";
		case WarmasterResearch.WorldMapSpeed:
			return "";
		case WarmasterResearch.Tower:
			return "";
		case WarmasterResearch.FastTravel:
			return "";
		default:
			return null;
		}
	}
	
	/// <summary>
	/// Words in square brackets such as [damage] or [towerSingularOrPlural] are returned as
	/// written; no values are filled in here.
	/// </summary>
	public static string GetLongNextLevelDescription(WarmasterResearch research)
	{
		switch(research)
		{
		case WarmasterResearch.Archer:
			return "In the next level, your archers will deal [damage] damage. Archers are the cornerstone of a castle's defense.";
		case WarmasterResearch.Catapult:
			return "In the next level, your catapult will deal [damage] damage when bombarding a castle and will take [loadingTimeInMinutes] min to be reloaded.";
		case WarmasterResearch.Gate:
			return "In the next level, your gate will have [hp] HP. Fortify your gate to give your archers more time to kill invaders.";
		case WarmasterResearch.SafeResources:
			return "In the next level, [percentage]% of what could be stolen from your castle will be kept safe.";
		case WarmasterResearch.WorldMapSpeed:
			return "In the next level, your team will move around the map with a speed of [increasePercentage]%. Increasing the movement speed of your party will allow you to invade distant lands faster.";
		case WarmasterResearch.Tower:	
			return "In the next level, you will have [towerQuantity] archer [towerSingularOrPlural]. Each tower can hold 3 archers.";
		// Unlike the other entries, the Fast Travel text has no bracketed token, so it reads the
		// same whatever the level.
		case WarmasterResearch.FastTravel:
			return "Research the Fast Travel Balloon to instantaneously transport your heroes to distant lands for a small silver fee. The Fast Travel Balloon can be used in the world map after selecting a target.";
		default:
			return null;
		}
	}
	
	/// <summary>
	/// Uses the same bracketed tokens as the next-level texts, phrased for the current level; the
	/// Fast Travel cost figure is written into the string itself.
	/// </summary>
	public static string GetLongCurrentLevelDescription(WarmasterResearch research)
	{
		switch(research)
		{
		case WarmasterResearch.Archer:
			return "Your archers deal [damage] damage per shot.";
		case WarmasterResearch.Catapult:
			return "Your catapult deals [damage] damage and takes [loadingTimeInMinutes] min to be reloaded.";
		case WarmasterResearch.Gate:
			return "Your gate has [hp] HP.";
		case WarmasterResearch.SafeResources:
			return "[percentage]% of your resources are safe from attackers.";
		case WarmasterResearch.WorldMapSpeed:
			return "Your team moves around the map with a speed increased by [increasePercentage]%.";
		case WarmasterResearch.Tower:
			return "You have [towerQuantity] archer [towerSingularOrPlural].";
		case WarmasterResearch.FastTravel:
			return "Now you can pay 5000 silver to get to any point on the map instantly.";
		default:
			return null;
		}
	}
}
