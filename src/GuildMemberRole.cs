/// <summary>
/// Member ranks; the lowercase names alias the first three: leader 2, guardians 1, ordinaries 0.
/// </summary>
public enum GuildMemberRole {
	Ordinary,
	Guardian,
	Leader,
	Invalid,
	
	leader = 2,
	guardians = 1,
	ordinaries = 0,
}
