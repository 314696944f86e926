/// <summary>
/// Lets a melee check read as type.IsMelee(), passing to CharTypeUtil.
/// </summary>
public static class CharTypeExtension
{
	public static bool IsMelee(this CharType type)
	{
		return CharTypeUtil.IsMelee(type);
	}
}
