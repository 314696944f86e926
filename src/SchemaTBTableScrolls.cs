/// <summary>
/// Maps each ScrollAsset to its bonus entry and turns the stored whole percentage into a fraction,
/// so 25 becomes 0.25. Types that are not listed give 0.
/// </summary>
public class SchemaTBTableScrolls
{
    public SchemaScrollsBonusValue scrollHeroRecovery;
    public SchemaScrollsBonusValue scrollHeroHp;
    public SchemaScrollsBonusValue scrollHeroXp;
    public SchemaScrollsBonusValue scrollHeroDmg;
    public SchemaScrollsBonusValue scrollRevealSurroundingArmies;
    public SchemaScrollsBonusValue scrollResourceOutput;
    public SchemaScrollsBonusValue scrollPetXp;

    public class SchemaScrollsBonusValue
    {
        /// <summary>
        /// Stored as a whole percent, not a fraction.
        /// </summary>
        public int increasePercentage;
    }

    public float GetScrollPercentage(ScrollAsset type)
    {
        switch (type)
        {
            // Dividing by 100f makes this float division, since 25 / 100 in integer math would be
            // 0. The queried entry must be set, because it is dereferenced.
            case ScrollAsset.scrollHeroDmg: return scrollHeroDmg.increasePercentage / 100f;
            case ScrollAsset.scrollHeroHp: return scrollHeroHp.increasePercentage / 100f;
            case ScrollAsset.scrollHeroXp: return scrollHeroXp.increasePercentage / 100f;
            case ScrollAsset.scrollHeroRecovery: return scrollHeroRecovery.increasePercentage / 100f;
            case ScrollAsset.scrollRevealSurroundingArmies: return scrollRevealSurroundingArmies.increasePercentage / 100f;
            case ScrollAsset.scrollResourceOutput: return scrollResourceOutput.increasePercentage / 100f;
            case ScrollAsset.scrollPetXp: return scrollPetXp.increasePercentage / 100f;
            default: return 0;
        }
    }
}
