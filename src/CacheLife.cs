/*
 * Computes hero health and its restoration time and gold cost from the cached character data. Life
 * regenerates over time from the stored ratio and last-restore timestamp. Until the HomeCastle2
 * tutorial is done, heroes show fixed health instead. RestoreLife heals locally, queues a server
 * request and charges the price.
 */
using UnityEngine;
using System;

public class LifeInfo
{
    public float percentage;
    public Int32 timeToRestoreInSeconds;
    public Boolean dead;

    public LifeInfo(float percentage, int timeToRestoreInSeconds, Boolean dead)
    {
        this.percentage = percentage;
        this.timeToRestoreInSeconds = timeToRestoreInSeconds;
        this.dead = dead;
    }

    public override string ToString()
    {
        return "Dead=" + dead + ", pct=" + percentage + ", time=" + timeToRestoreInSeconds;
    }
}

public static class CacheLife
{
    private static CompleteTeamInfo Info
    {
        get { return CentralCache.info; }
    }

    public static void SetLifePercentage(CharType hero, float percentage, DateTime lifeInfoTime)
    {
        SchemaCharacter.InternalCharInfo internalCharInfo = CacheTeamInfo.GetCharInfo(hero);
        internalCharInfo.lifeRatio = Mathf.Clamp01(percentage);
        internalCharInfo.lastRestore = lifeInfoTime;
        // The dead flag is set only when the clamped ratio reaches 0.
        internalCharInfo.dead = internalCharInfo.lifeRatio <= 0f;
    }

    public static LifeInfo GetLifeInfo(CharType hero)
    {
        return new LifeInfo(GetCurrentLifePercentage(hero), GetRestoreTimeForHero(hero), IsHeroDead(hero));
    }

    public static float GetCurrentLifePercentage(CharType hero)
    {
        if (CacheTutorial.IsTutorialCompleted(MainTutorialType.HomeCastle2))
        {
            SchemaCharacter.InternalCharInfo internalCharInfo = CacheTeamInfo.GetCharInfo(hero);
            // Regenerated life is derived from the stored ratio, the hero's full restoration time
            // and the last-restore ticks, so the value keeps rising over time with no stored
            // updates.
            return CentralCache.GetRatioRegenerated(internalCharInfo.lifeRatio, internalCharInfo.RestorationTimeInSeconds, internalCharInfo.lastRestore.Ticks);
        }
        else if (CacheTutorial.NeedsToRecoverHeroInArmoryTutorial(hero)
            && !CacheTutorial.HasRecoveredHero(hero))
        {
            // During the armory tutorial, a hero that still has to be recovered shows half health.
            return 0.5f;
        }
        else
        {
            //while HomeCastle tutorial is running heroes stay fully restored
            return 1.0f;
        }
    }

    //Returns the time there is left to restore all the life
    private static int GetRestoreTimeForHero(CharType hero)
    {
        float currentPercentage = GetCurrentLifePercentage(hero);
        return GetRestoreTimeForHeroGivenLife(hero, currentPercentage);
    }

    //Calculates how much time there would be left to restore from a certain provided current life percentage
    private static int GetRestoreTimeForHeroGivenLife(CharType hero, float currentPercentage)
    {
        float percentageLeftToRestore = 1.0f - currentPercentage;
        SchemaCharacter.InternalCharInfo internalCharInfo = CacheTeamInfo.GetCharInfo(hero);
        // Rounded up to whole seconds. For example, 25% missing with a 600 s restoration time
        // gives 150.
        int secondsToRestore = Mathf.CeilToInt(percentageLeftToRestore * internalCharInfo.RestorationTimeInSeconds);
        return secondsToRestore;
    }

    public static bool IsHeroDead(CharType hero)
    {
        SchemaCharacter.InternalCharInfo internalCharInfo = CacheTeamInfo.GetCharInfo(hero);
        // A hero at full life is never reported dead, whatever the stored flag says.
        return (GetCurrentLifePercentage(hero) < 1f) ? internalCharInfo.dead : false;

    }

    //Returns the total price for healing a charType
    public static Price GetRestorePrice(CharType hero)
    {
        return new Price(Currency.Gold, GetRestorePriceInGold(hero));
    }

    private static int GetRestorePriceInGold(CharType hero)
    {
        Upgradeable upgradeable = CentralCache.info.completeBuildingsInfo.GetSpecificInfo().Armory[0].current;
        SchemaTBTableBuilding.SchemaArmory tbArmory = TBTable.Info.Building.GetBuilding(upgradeable) as SchemaTBTableBuilding.SchemaArmory;
        float reductionFactor = 1f - tbArmory.heroRestorationPercentReduction;

        SchemaCharacter.InternalCharInfo internalCharInfo = CacheTeamInfo.GetCharInfo(hero);
        float percentageMissing = 1f - GetCurrentLifePercentage(hero);
        // Rounded up after applying the Armory's discount. For example, cost 200, half missing and
        // a 0.2 reduction gives ceil(200 × 0.5 × 0.8) = 80.
        int gold = Mathf.CeilToInt(internalCharInfo.RestorationCostInGold * percentageMissing * reductionFactor);

        return gold;
    }

    public static void RestoreLife(CharInformation charInfo, Price price)
    {
        LifeInfo lifeInfo = GetLifeInfo(charInfo.charType);

        // Acts only when the hero is below full and the price is positive. The request is sent the
        // percentage from before the heal, and the price is paid after the request is queued.
        if (lifeInfo.percentage < 1.0f && price.amount > 0)
        {
            CacheTutorial.NotifyRecoveredHero(charInfo.charType);
            Info.completeCharInfos[charInfo.charType].charInfo.lifeRatio = 1f; //Locally we only heal, the server is responsible for the health decrease with time

            RestoreLifeRequest request = new RestoreLifeRequest(charInfo, price, lifeInfo.percentage, GameManager.Instance.CurrentState);
            RequestQueue.Instance.Add(request);
            
            CacheTeamInfo.Pay(price, false);
        }
    }

    public static void RestoreTeamMembers(float ratio)
    {
        foreach (CharType hero in CacheTeamInfo.GetPartyMembers())
        {
            RestoreLifeRatio(hero, ratio);
        }
    }

    private static void RestoreLifeRatio(CharType hero, float ratio)
    {
        // Dead heroes are skipped; everyone else gains the ratio, clamped to at most 1.
        if (!IsHeroDead(hero))
            Info.completeCharInfos[hero].charInfo.lifeRatio = Mathf.Clamp01(Info.completeCharInfos[hero].charInfo.lifeRatio + ratio);
    }
}
