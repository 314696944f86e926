/// <summary>
/// Mission progress sent with the battle end requests; the field names are the JSON keys.
/// </summary>
public class MissionProgress
{
	public class ElementCount
	{
		public string type;
		public int count;
	}

	public ElementCount[] enemiesKilled;
}
