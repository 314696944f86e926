/// <summary>
/// A hireable mercenary with owner, source, price and full character record. charInfo is built once
/// from completeCharInfos using stored, unrestored life, takes the mercenary's own _id, and is
/// cached. Price is always gold; source maps to SourceType.
/// </summary>
public class SchemaMercenary
{
	public string friendId;
	public int source;
	public string _id;
	public string name;
	public bool owned;
	public int silver;
	public int gold;
	public SchemaCharacter completeCharInfos;
	public GuildInfo guild;
	
	private CharInformation _charInfo;
	
	public CharInformation charInfo
	{
		get
		{
			if(_charInfo == null)
			{
				_charInfo = completeCharInfos.GetCharInformationWithoutRestoration();
				_charInfo.id = _id;
			}
			return _charInfo;
		}
	}
	
	public Price GetPrice()
	{
		return new Price(Currency.Gold, gold);
	}
	
	public SourceType Source
	{
		get
		{
			return (SourceType)source;
		}
	}
	
	public class GuildInfo
	{
		public CrestDescription crest;
		public string guildName;
	}
	
	public enum SourceType
	{
		Default 	= 0,
		Friend		= 1,
		Guild		= 2,
		None		= 3
	}
	
}
