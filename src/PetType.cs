/// <summary>
/// Pet kinds; Poisony through Icy continue implicitly at 8 to 12, so Number is 13.
/// </summary>
public enum PetType
{
    Food = 0,
    Armor = 1,
    Critical = 2,
    Damage = 3,
    Silver = 4,
    Hp = 5,
    Experience = 6,
    Barbarian = 7,
    Poisony,
    Fiery,
    Stony,
    Shocky,
    Icy,
    Number,
    Invalid
}
