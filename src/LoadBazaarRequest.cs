/*
 * Loads the bazaar chests for the current token with a GET and deserializes the array off the main
 * thread. On success it converts each entry into a cache chest and passes the list to CacheBazaar.
 */
using System.Collections.Generic;
using System.Collections;

public class LoadBazaarRequest : SingleServerRequest
{
    public CacheBazaarResponse[] responseChests;

    public LoadBazaarRequest():base()
    {
        
    }
    
    protected override WWWRequest CreateWWWRequest()
    {
        string url = GameInfo.ServerUrl + string.Format("/players/token/{0}/buildings/bazaar/chests", PlayerId.Token);
        return new WWWGetRequest(url);
    }
    
    protected override IEnumerator ProcessResponse(string jsonResponse)
    {
        ThreadedJsonDeserialization<CacheBazaarResponse[]> deserialization = new ThreadedJsonDeserialization<CacheBazaarResponse[]>(jsonResponse);
        while (!deserialization.IsDone())
        {
            yield return null;
        }
        responseChests = deserialization.GetResult();
    }

    protected override void UpdateCacheOnSuccess()
    {
        List<CacheBazaarChest> list = null;
        // A null or empty server array leaves list null, so CacheBazaar.SetInfo receives null
        // rather than an empty list.
        if (responseChests != null && responseChests.Length > 0)
        {
            list = new List<CacheBazaarChest>();
            CacheBazaarChest cbc = null;
            foreach(CacheBazaarResponse response in responseChests)
            {
                // The type string is compared with the enum name. A match becomes a guild vault
                // chest carrying its vault level and gift reason; any other type becomes a plain
                // chest keyed by its type string.
                if (response.type.Equals(BazaarAsset.GuildVaultGiftChest.ToString()))
                {
                    cbc = new CacheGuildVaultChest(response._id, response.vaultLevel, response.giftFromPurchase);
                }
                else 
                {
                    cbc = new CacheBazaarChest(response._id, response.type);
                }
                list.Add(cbc);
            }
        }
        CacheBazaar.SetInfo(list);
    }

    protected override void ReactOnFailure(string details)
    {
        ReactOnFailure(details, GameRequests.LoadBazaarRequest, 0);
    }

    public class CacheBazaarResponse
    {
        public string _id;
        public string type;
        public int vaultLevel;
        public GuildVaultGiftReason giftFromPurchase;
    }
}
