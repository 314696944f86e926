/// <summary>
/// Banner kinds stored as int: GoldSeller 0, Chest 1, Scroll 2, None 3.
/// </summary>
public enum BannerType : int {
    GoldSeller,
    Chest,
    Scroll,
    None
}
