/// <summary>
/// Keep asset kinds as int: Archer 0, Catapult 1, Number 2, Invalid 3.
/// </summary>
public enum KeepAsset:int {
	Archer,
	Catapult,
	Number,
	Invalid
}
