/*
 * Sends the device's advertising identifier and a signature computed from that identifier. Both
 * are built once in the constructor, so a retried request resends the same values.
 */
using UnityEngine;
using JsonFx.Json;

public class AdNetworkRegisterRequest : SingleServerRequest
{

	public class Parameters
	{
		public string identifierForAdvertising;
		public string signature;
	}

	private Parameters parameters;

	public AdNetworkRegisterRequest() { 		
		parameters = new Parameters();
		parameters.identifierForAdvertising = Identifiers.GetAdsID();
		parameters.signature = Identifiers.GetSignature(parameters.identifierForAdvertising);
	}

	protected override WWWRequest CreateWWWRequest ()
	{
		string str = JsonWriter.Serialize(parameters);
		string url = GameInfo.ServerUrl + "/players/identifier-for-advertising";

		return new WWWPostRequest (url, str);
	}
	
	/// <summary>
	/// Failures are swallowed: no desync is raised and nothing is logged for this request.
	/// </summary>
	protected override void ReactOnFailure(string details) {
		// Do nothing
	}
}
