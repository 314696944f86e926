using System;

public class CharTypeUtil
{
    /// <summary>
    /// The eight playable heroes, in their default order; CraftingExpectationsCalculator iterates
    /// this list.
    /// </summary>
    public static readonly CharType[] baseHeroes = { CharType.Melee, CharType.Archer, CharType.Mounted, CharType.Pikeman, 
                                                     CharType.Cannoneer, CharType.Healer, CharType.Summoner, CharType.Wizard };

    public static CharType FromString(string s)
    {
        // Case sensitive; throws for names that are not CharType members.
        return (CharType)Enum.Parse(typeof(CharType), s);
    }

    public static bool IsMelee(CharType type)
    {
        return type == CharType.Melee || type == CharType.Mounted || type == CharType.Pikeman;
    }

    // The lower the index, the higher the order. Value 0 is for party members so even if we add more mercenaries,
    // their hero types will never be first. Heroes not in party return an index > 0.
    public static int GetGroupOrder(CharType charType)
    {
        // Party members give 0, -1, -2 and so on, so later party slots sort first. Every other
        // hero gives its enum value plus 100, which stays above any party value.
        CharType[] cachedPartyInfo = CacheTeamInfo.GetPartyMembers();
        for (int i = 0; i < cachedPartyInfo.Length; ++i)
        {
            if (cachedPartyInfo[i] == charType)
                return -i;
        }
        return (int)(charType + 100);
    }

    public static CharType[] GetSortedBaseHeroes()
    {
        CharType[] result = (CharType[]) baseHeroes.Clone();
        // Sorts a clone so the shared static array keeps its order; the party lookup runs once per
        // comparison.
        Array.Sort(result, (x, y) => GetGroupOrder(x).CompareTo(GetGroupOrder(y)));
        return result;
    }
}
