public enum TutorialVersion
{
	tutorialA,
	// IngameModeHomeCastle's name for version A, whose end shows TutorialAftermath (as MapController does).
	Form = tutorialA,
	tutorialB,
	/// <summary>
	/// Count is the number of versions (2); Undefined follows it.
	/// </summary>
	Count,
	Undefined
}
