/*
 * Sends a purchase receipt, with its package id and the player token, to the Android in-app
 * endpoint. Failures whose details contain 641 or 642 are kept in failureReason for the caller to
 * read. Any other failure is raised as an in-app desync through CentralCache.
 */
using UnityEngine;
using System;
using JsonFx.IO;
using JsonFx.Json;

public class InAppReceiptRequest : SingleServerRequest 
{
	public class Parameters
	{
		public string token;
		public string inapp;
		public string receipt;
	}

	private InAppReceiptRequest.Parameters parameters;

	/// <summary>
	/// Stays empty unless one of those two codes appears, so callers can compare it with
	/// string.Empty.
	/// </summary>
	public string failureReason = string.Empty;

	public InAppReceiptRequest(string packageId, string receipt)
	{
		this.parameters = new InAppReceiptRequest.Parameters();
		this.parameters.token = PlayerId.Token;
		this.parameters.inapp = packageId;
		this.parameters.receipt = receipt;
	}
	
	protected override WWWRequest CreateWWWRequest ()
	{
		string json = JsonWriter.Serialize(this.parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/inAppBuy/android/", json); 
	}

	protected override void ReactOnFailure (string details)
	{
		if(details.Contains("641"))
		{
			this.failureReason = details;
		}
		else if(details.Contains("642"))
		{
			this.failureReason = details;
		}
		else
		{
			DesyncError error = new DesyncError(DesyncErrorType.InAppFailed, 
				                            details, 
				                            GameRequests.InAppReceiptRequest);

			CentralCache.NotifyDesync(error);
		}
	}
}
