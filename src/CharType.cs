/// <summary>
/// Character kinds; Number is 11, one past Tower, and NotPlayerType is set apart at 12.
/// </summary>
public enum CharType {
	Melee,
	Healer,
	Archer,
	Summon,
	Summoner,
	Pikeman,
	Mounted,
	Cannoneer,
	Wizard,
	Escorted,
	Tower,
	Number,
	NotPlayerType = 12
}
