public static class PetTypeExtension
{
	/// <summary>
	/// Does the pet of this type fly? Its prefab says so.
	/// </summary>
	public static bool IsFlying(this PetType type)
	{
		return PrefabBankChar.Instance.GetPetPrefab(type).flying;
	}
}
