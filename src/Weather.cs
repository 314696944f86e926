/// <summary>
/// Weather kinds from None (0) to Invalid (13); the Event entries occupy 8 to 12.
/// </summary>
public enum Weather
{
    None,
    Night,
    Fall,
    Rain,
    ForestFall,
    MountainSunny,
    MountainNight,
    StarlessNight,
    EventDruidic,
    EventFire,
    EventIce,
    EventAir,
    EventElectric,
    Invalid
}
