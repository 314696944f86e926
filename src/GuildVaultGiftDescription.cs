/*
 * Serializable record of one guild vault gift, with a computed count of whole seconds left before
 * it expires.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class GuildVaultGiftDescription
{
    public string              _id;
    public int                 vaultLevel;
    public string              signedBy;
    public DateTime            expireAt;
    public GuildVaultGiftReason giftFromPurchase;
    public bool                giftRedeemed;

    public int RestingTime
    {
        get
        {
            TimeSpan restingTime = expireAt - TimeUtil.GetCorrectedUTCNow();
            // Truncates and floors at zero: 90.7 s left gives 90, and an expired gift gives 0.
            return Math.Max(0, (int)restingTime.TotalSeconds);
        }
    }
}
