/*
 * Posts two item positions for one character to the inventory update endpoint, along with the
 * player token.
 */
using JsonFx.Json;

public class UpdateInventoryRequest : SingleServerRequest
{
	private class Parameters
	{
		public string token;

		public string @char;

		public int item1;

		public int item2;
	}

	private Parameters _parameters;

	private string charId;

	private int[] newOrder;

	public UpdateInventoryRequest(string charId, int itemPosition1, int itemPosition2)
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.@char = charId;
		_parameters.item1 = itemPosition1;
		_parameters.item2 = itemPosition2;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		// The body carries token, char, item1 and item2, named as in Parameters.
		string json = JsonWriter.Serialize(_parameters);
		string url = GameInfo.ServerUrl + "/players/inventory/update";
		return new WWWPostRequest(url, json);
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.UpdateInventoryRequest);
	}
}
