/// <summary>
/// Item sets: None at 0, seven named sets, then Invalid at 8.
/// </summary>
public enum ItemSet {
	None,
	Roman,
	Barbarian,
	Oakrystal,
	HellFire,
	Sandstorm,
	Frostbite,
	Thunderbolt, //Lightning
	Invalid
}
