/*
 * Turns a craft cost kind into a silver or gold price. The amount is the expectations' cost, or 1
 * when no expectations are given. Unknown kinds log an error and return null, so callers must
 * handle null.
 */
using UnityEngine;

public static class CraftCostUtil {
  public static Price GetPrice(CraftCost cost, CraftingExpectations ce) {
    int multiplier = ce != null ? ce.cost : 1;
    switch (cost) {
      case CraftCost.Silver:
        return new Price(Currency.Silver, multiplier);
      case CraftCost.Gold:
        return new Price(Currency.Gold, multiplier);
      default:
        Debug.LogError("Unknown craft cost " + cost);
        return null;
    }
  }
}
