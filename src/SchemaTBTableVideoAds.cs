/// <summary>
/// Three video ad providers, numbered 0 to 2 in declaration order.
/// </summary>
public enum SchemaTBTableVideoAds
{
    AppLovin,
    AdColony,
    Flurry
}
