/// <summary>
/// Character id, type and inventory with its ordering, as listed in the warehouse response.
/// </summary>
public class SchemaCharacterLite
{
	public string _id;
	public InternalCharInfo charInfo;

	public class InternalCharInfo
	{
		public CharType charType;
		public int[] inventoryOrder;
		public Item[] inventory;
	}
}
