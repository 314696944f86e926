/*
 * Shows a live bank balance for one currency by feeding it to a MoneyCounter each frame once the
 * central cache has loaded.
 */
using UnityEngine;
using System.Collections;


public class CurrencyLabel : MonoBehaviour
{
    public Currency currency;

    private MoneyCounter moneyCounter;

    /// <summary>
    /// Waits frame by frame for the cache before creating the counter, so Update does nothing until
    /// then.
    /// </summary>
    private IEnumerator Start()
    {
        while (!CentralCache.HasLoaded())
        {
            yield return null;
        }

        moneyCounter = new MoneyCounter(GetComponent<SpriteText>(), CacheTeamInfo.GetBankBalance(currency));

        Update();
    }

    void Update()
    {
        if (CentralCache.HasLoaded() && moneyCounter != null)
        {
            moneyCounter.Update(CacheTeamInfo.GetBankBalance(currency));
        }
    }

    public void SetCurrencyValue(int newCurrencyValue)
    {
        // Disabling stops Update, so the counter cannot overwrite this fixed value.
        enabled = false;
        GetComponent<SpriteText>().Text = newCurrencyValue.ToString();
    }
}
