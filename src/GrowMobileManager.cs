/*
 * Forwards game analytics events to GrowMobileSDK, each one only while GameInfo.growMobileEnabled
 * is true, from a single component kept alive across scene loads. Init reports an app open.
 * ReportInAppPurchase checks its input first and sends a purchase only when a currency is given
 * and the amount parses as a positive number.
 */
using System.Globalization;
using UnityEngine;

public class GrowMobileManager : MonoBehaviour
{
	private static GrowMobileManager _instance = null;

	public static GrowMobileManager Instance
    {
    	get
        {
			// The lookup only runs when _instance is not yet set, so a missing instance is found
			// in the scene before Awake assigns it.
			if (!_instance)
            {
				_instance = FindObjectOfType(typeof(GrowMobileManager)) as GrowMobileManager;
			}
			return _instance;
		}
	}

	void Awake() 
	{
		gameObject.name ="GrowMobileManager"; 
		// Awake overwrites whatever instance the getter found with its own scene lookup. OnDestroy
		// clears it, so the next Instance call searches the scene again.
		_instance = FindObjectOfType(typeof(GrowMobileManager)) as GrowMobileManager; 
		DontDestroyOnLoad(gameObject);
	}
	
	private void OnDestroy()
	{
		_instance = null;
	}

    public void Init()
    {
        Debug.Log("Grow initialized!");
        if(GameInfo.growMobileEnabled)
            GrowMobileSDK.reportOpen();
    }

    public void ReportInAppPurchase(string currency, string value)
    {
        if (GameInfo.growMobileEnabled)
        {
            float valueFloat = 0;
            // Invariant culture makes "4.99" parse as 4.99 on any device locale. A string that
            // fails to parse, such as "4,99", sends nothing.
            if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out valueFloat))
            {
                if(!string.IsNullOrEmpty(currency) && valueFloat > 0)
                    GrowMobileSDK.reportInAppPurchase(currency, valueFloat);
            }
        }
    }

    public void ReportAction(string key, string value)
    {
        if (GameInfo.growMobileEnabled)
            GrowMobileSDK.reportAction(key, value);
    }

    public void ReportAdView(string provider)
    {
        if (GameInfo.growMobileEnabled)
            GrowMobileSDK.reportAdView(provider);
    }

    public void ReportOfferWall(string provider, float value)
    {
        // The SDK call takes the value before the provider.
        if (GameInfo.growMobileEnabled)
            GrowMobileSDK.reportOfferWall(value, provider);
    }
}
