/// <summary>
/// Values follow declaration order; SetPart is 10 and Invalid 11, after the tiers.
/// </summary>
public enum ItemRarity {
	Common,
	Uncommon, //Relativamente comum 
	Fine, //Bom 
	Superior, //Ótimo
	Arcane,
	Rare, //Raro
	Illustrious,
	Legendary, //Lenda
	Epic, //Épico
	Mythic, //Mítico
	SetPart, //Peça de conjunto
	Invalid
}
