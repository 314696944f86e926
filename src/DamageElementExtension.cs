public static class DamageElementExtension
{
	/// <summary>
	/// Is the element Basic or Spirit?
	/// </summary>
	/// <returns><c>true</c>, if element is Neutral or Spirit, <c>false</c> otherwise.</returns>
	public static bool IsBasic(this DamageElement element)
	{
		// Neutral counts as basic, so a range with no element is grouped with spirit damage.
		return element == DamageElement.Neutral || element == DamageElement.Spirit;
	}

	/// <summary>
	/// Is the element fire, ice, electric, poison, air or spectral?
	/// </summary>
	/// <returns><c>true</c>, if element was one of all those stated, <c>false</c> otherwise.</returns>
	public static bool IsElemental(this DamageElement element)
	{
		// Acid counts as elemental; its display name is Poison.
		return element == DamageElement.Fire ||
			element == DamageElement.Ice ||
			element == DamageElement.Electric ||
			element == DamageElement.Acid ||
			element == DamageElement.Air ||
			element == DamageElement.Spectral;
	}

	public static string GetReadableName(this DamageElement element)
	{
		switch (element)
		{
			case DamageElement.Acid:
				return "Poison";
			case DamageElement.Air:
				return "Air";
			case DamageElement.Electric:
				return "Electric";
			case DamageElement.Fire:
				return "Fire";
			case DamageElement.Ice:
				return "Ice";
			case DamageElement.Spectral:
				return "Spectral";
			// None, Spirit and any unlisted element produce an empty string, so callers should not
			// rely on a visible label for them.
			default:
				return string.Empty;
		}
	}
}
