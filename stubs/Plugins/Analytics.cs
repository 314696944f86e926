// Stand-in for the Apsalar and GrowMobile analytics plug-ins: calls are accepted and dropped.
public static class Apsalar
{
	public static void Init(string key, string secret) { }
}

public static class GrowMobileSDK
{
	public static void reportOpen() { }

	public static void reportInAppPurchase(string currency, float value) { }

	public static void reportAction(string key, string value) { }

	public static void reportAdView(string provider) { }

	public static void reportOfferWall(float value, string provider) { }
}
