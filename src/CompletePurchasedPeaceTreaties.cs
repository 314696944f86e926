/*
 * Purchased peace treaties keyed by treaty type, with expiration and client time held as DateTime
 * values.
 */
using System;
using System.Collections.Generic;

public class CompletePurchasedPeaceTreaties
{
    public DateTime expiration;
    public DateTime clientTime;
    public Dictionary<CachePeaceTreaties.PeaceTreatyType, SchemaPurchasedPeaceTreaty> currentTreaties;
    
    public CompletePurchasedPeaceTreaties()
    {

    }
}
