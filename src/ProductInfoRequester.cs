/*
 * Maps a chest index to a store product id. Valid indices are 0 to 4; any other index notifies a
 * desync and returns an empty string.
 */
using UnityEngine;

public class ProductInfoRequester {
	private static string[] ids = {
		"com.valterix.boh.gold1",
		"com.valterix.boh.gold2",
		"com.valterix.boh.gold3",
		"com.valterix.boh.gold4",
		"com.valterix.boh.gold6"
	};
	
	public static string GetProductId(int index)
	{
		if (index >= 0 && index < ids.Length) {
			return ids[index];
		} else {
	        CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.InAppFailed));
	        return string.Empty;
	    }
	}
}
