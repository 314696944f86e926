/// <summary>
/// PVP suggestion. To check whether it was created with data, use the method IsValid.
/// </summary>
public class PVPSuggestion
{
    public string enemyId;
	
	/// <summary>
	/// The 'x' value of the target map position.
	/// </summary>
	public int x;
	
	/// <summary>
	/// The 'y' value of the target map position.
	/// </summary>
	public int y;

	public PVPSuggestion()
	{
	}
	
	public PVPSuggestion(string enemyId, int x, int y)
	{
		this.enemyId = enemyId;
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// Builds a new IntVector2 from x and y on every access.
	/// </summary>
	public IntVector2 Position {
		get {
			return new IntVector2(x, y);
		}
	}

	/// <summary>
	/// Checks if this suggestion was created with valid data.
	/// </summary>
	/// <returns><c>true</c> if this suggestion was created with valid data, <c>false</c> otherwise.</returns>
	public bool IsValid()
	{
		// A suggestion counts as valid only when it has a non-empty enemyId.
		return !string.IsNullOrEmpty(this.enemyId);
	}
}
