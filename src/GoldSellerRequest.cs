/// <summary>
/// Loads the purchasable gold packages, which arrive as a JSON object keyed by package id. It
/// flattens them into parallel arrays of ids and gold amounts, sorted by id, plus the index of the
/// popular offer.
/// </summary>
public class GoldSellerRequest : SingleServerRequest
{
	public int[] goldValues;
	public string[] packageIds;
	public int popularOffer;
	
	protected override WWWRequest CreateWWWRequest()
	{
		return new WWWGetRequest(GameInfo.ServerUrl + "/inapps/token/" + PlayerId.Token);
	}
	
	protected override System.Collections.IEnumerator ProcessResponse(string jsonResponse)
	{
		var deserialization =
			new ThreadedJsonDeserialization<System.Collections.Generic.Dictionary<string, Package>>(jsonResponse);
		while (!deserialization.IsDone())
		{
			yield return null;
		}
		System.Collections.Generic.Dictionary<string, Package> response = deserialization.GetResult();

		// Process packages
		int n = response.Count;
		goldValues = new int[n];
		packageIds = new string[n];

		int i = 0;
		foreach (System.Collections.Generic.KeyValuePair<string, Package> kv in response)
		{
			packageIds[i] = kv.Key;
			i++;
		}
		// Sorting uses string.CompareTo, a culture-aware comparison that goes character by
		// character, so the ids pack10 and pack2 order as pack10, then pack2.
		System.Array.Sort(packageIds, delegate(string a, string b)
		{
			return a.CompareTo(b);
		});

		i = 0;
		// goldValues is filled only after the sort, so index i of both arrays describes the same
		// package.
		foreach (string id in packageIds)
		{
			goldValues[i] = response[id].gold;
			i++;
		}

		// The first popular package in sorted order wins; if no package is popular, FindIndex
		// gives -1.
		popularOffer = System.Array.FindIndex(packageIds, delegate(string x)
		{
			return response[x].popular;
		});
	}
	
	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.GoldSellerRequest);
	}

	public class Package
	{
		public int gold;
		public bool popular;
		public bool best;
	}
}
