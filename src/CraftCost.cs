/// <summary>
/// The two costs a craft can take: Silver at 0 or Gold at 1.
/// </summary>
public enum CraftCost {
    Silver,
    Gold
}
