public enum TutorialVersion
{
	tutorialA,
	tutorialB,
	/// <summary>
	/// Count is the number of versions (2); Undefined follows it.
	/// </summary>
	Count,
	Undefined
}
