/// <summary>
/// Four character states backed by int, from Idle at 0 to UsingSkill at 3.
/// </summary>
public enum CharacterState:int
{
	Idle, 
	Attacking, 
	Walking, 
	UsingSkill
}
