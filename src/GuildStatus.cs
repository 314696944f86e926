/// <summary>
/// Guild states; Number, worth 3, counts Closed, AtWar and Open, then Invalid follows.
/// </summary>
public enum GuildStatus {
	Closed,
	AtWar,
	Open,
	Number,
	Invalid,
}
