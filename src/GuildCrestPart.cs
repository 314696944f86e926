/// <summary>
/// Crest layers of a guild: background and symbol, then Invalid.
/// </summary>
public enum GuildCrestPart {
	Background, 
	Symbol, 
	Invalid
}
