/// <summary>
/// Surprise item kinds take 0 to 11, so Number is 12 and Invalid is 13.
/// </summary>
public enum SurpriseItem : int
{
    DeadHero,
    Bag,
    Gift,
    Gold,
    Silver,
    Stone,
    Honor,
    Food,
    Scroll,
    Mercenary,
    Equipment,
    Pet,

    Number,
    Invalid,
}
