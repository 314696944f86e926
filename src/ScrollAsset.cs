/// <summary>
/// Scroll assets; nine entries take 0 to 8, so Number is 9 and Invalid is 10.
/// </summary>
public enum ScrollAsset
{
    scrollHeroXp,
    scrollHeroHp,
    scrollHeroDmg,
    scrollHeroRecovery,
    scrollRevealSurroundingArmies,
    scrollResourceOutput,
    scrollPetXp,
    scrollRelocate,
    scrollChangeName,
    Number,
    Invalid
}
