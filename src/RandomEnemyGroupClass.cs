/// <summary>
/// Enemy group classes: ANY is 0, letters A to E are 1 to 5, PRESET is 6.
/// </summary>
public enum RandomEnemyGroupClass
{
	ANY, A, B, C, D, E, PRESET
}
