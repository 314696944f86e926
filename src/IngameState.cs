/// <summary>
/// In-game stages from STARTING through the outcomes to AWARDING_XP, numbered 0 to 6.
/// </summary>
public enum IngameState {
	STARTING,
	INTRO, 
	RUNNING, 
	WON, 
	LOST,
	SURRENDER,
	AWARDING_XP
}
