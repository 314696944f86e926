/// <summary>
/// Game modes from Empty at 0; Count is 11, one past Barbarian.
/// </summary>
public enum IngameMode {
	Empty,
	HackAndSlash,
	Defense,
	Carry,
	Escort,
	Boss,
	HomeCastle,
	PVP,
	PVPCastle,
	TutorialBattle,
	Barbarian,
	Count
}
