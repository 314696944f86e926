public static class WarmasterResearchExtension
{
	/// <summary>
	/// The research's name as WarmasterResearchUtil gives it; null for a research it does not handle.
	/// </summary>
	public static string GetName(this WarmasterResearch research)
	{
		return WarmasterResearchUtil.GetName(research);
	}
}
