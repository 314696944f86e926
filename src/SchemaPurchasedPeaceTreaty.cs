/*
 * Purchased peace treaties as received: expiration and each treaty's times stay strings, with
 * client time alongside.
 */
using System;

public class SchemaPurchasedPeaceTreaties
{
    public string expiration;
    public DateTime clientTime;
    public SchemaPurchasedPeaceTreaty[] packages;
}

public class SchemaPurchasedPeaceTreaty
{
    public string started;
    public string name;
    public string reason;
    public string timeInMilliseconds;
    public string cooldownExpiration;
    public string _id;

}
