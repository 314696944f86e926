/// <summary>
/// Holds the display values for one crafting choice: its cost, stat range strings,
/// magical-attribute range and mastery text.
/// </summary>
public class CraftingExpectations
{
	public int cost;
	public string baseString;
	public string baseString2;
	public string bonusString;
    public string masteryString;

	public CraftingExpectations()
	{
	}
	
	public CraftingExpectations(int cost, string baseString, string baseString2, string bonusString, string masteryString)
	{
		this.cost = cost;
		this.baseString = baseString;
		this.bonusString = bonusString;
        this.masteryString = masteryString;
		this.baseString2 = baseString2;
	}
}
