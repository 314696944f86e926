/// <summary>
/// Resource icon kinds, implicitly numbered from Honor (0) to Gold (6).
/// </summary>
public enum ResourcesIconType
{
    Honor,
    Gift,
    Scroll,
    Food,
    Stone,
    Silver,
    Gold
}
