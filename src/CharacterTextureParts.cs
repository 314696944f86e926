/// <summary>
/// Texture parts of a character: main, armor, helm and weapon, then Invalid at 4.
/// </summary>
public enum CharacterTextureParts {
	Main,
	Armor,
	Helm,
	Weapon,
	Invalid,
}
