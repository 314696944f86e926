/*
 * Fetches the server-picker list as a compressed file from the server-picker CDN, decompresses it,
 * decodes it as ASCII JSON and deserializes it on a worker into Response. Execute must run as a
 * coroutine on the owner before the query methods are used. IsComplete turns true on either
 * success or failure, and each failure raises a desync notification through CentralCache. After
 * success, the entry whose version is "1.1.3" drives both the chat check and the URLs written into
 * GameInfo.
 */
using System;
using System.Text;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class S3ServerPickerDownload
{
	private MonoBehaviour _owner;
	public Response response;
	/// <summary>
	/// Moves from Ready to Executing, then to Successful or Failed; only those two end states count
	/// as complete.
	/// </summary>
	private RequestState state;
	
	public S3ServerPickerDownload(MonoBehaviour owner)
	{
		this._owner = owner;
		this.state = RequestState.Ready;
	}
	
	/// <summary>
	/// Each step stops at the first null or empty result and reports the download's error.
	/// Successful is set only after ProcessResponse has finished, so response has been assigned
	/// before WasSuccessful turns true.
	/// </summary>
	public IEnumerator Execute () {
		this.state = RequestState.Executing;
		S3Download fileDownload = new S3Download(GameInfo.serverPickerCDNUrl, "constants/versionpath.lzf");
		// Waits for the download coroutine to finish before its result is read.
		yield return this._owner.StartCoroutine(fileDownload.Execute());	
		
		byte[] file = fileDownload.GetResult();
		if (file == null) {
			DeclareFailure(fileDownload.GetError());
			yield break; 
		}
		
		byte[] unencodedJsonResponse = Compressor.Decompress(file);
		if(unencodedJsonResponse == null) {
			DeclareFailure (fileDownload.GetError());
			yield break;
		}
		
		string jsonResponse = Encoding.ASCII.GetString(unencodedJsonResponse);
		if(string.IsNullOrEmpty(jsonResponse)) {
			DeclareFailure (fileDownload.GetError());
			yield break;
		}
		
		yield return this._owner.StartCoroutine(this.ProcessResponse(jsonResponse));
		this.state = RequestState.Successful;
	}
	
	private IEnumerator ProcessResponse (string jsonResponse) {
		WWWRequest.PrintServerInteraction(jsonResponse, LogLevel.Verbose, true);
		// The loop yields one frame at a time until the worker reports that deserialization is
		// done.
		ThreadedJsonDeserialization<Response> deserialization = 
			new ThreadedJsonDeserialization<Response>(jsonResponse);
		while(!deserialization.IsDone()) {
			yield return null;
		}
		
		this.response = deserialization.GetResult();
	}
	
	private void DeclareFailure(string error) {
		this.state = RequestState.Failed;
		CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.RequestFailed, error, GameRequests.S3ServerPickerDownload, DesyncErrorValue.None));
	}
	
	public bool IsComplete() {
		return this.state == RequestState.Successful || this.state == RequestState.Failed;
	}
	
	public bool WasSuccessful() {
		return this.state == RequestState.Successful;
	}
	
	/// <summary>
	/// Returns false only when the download succeeded and the "1.1.3" entry has a null or empty
	/// chat_url. A failed download, or a list without that entry, counts as available.
	/// </summary>
	public bool IsChatAvaliable() {
		if (this.WasSuccessful()) {
			foreach (ServerPickerData s in response.Versions) {
				if (s.version == "1.1.3") {
					return !String.IsNullOrEmpty (s.chat_url);
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Does nothing before success. Only the first "1.1.3" entry is applied, and its path feeds
	/// both the server URL and SetPlugins. InitPlugins runs after the loop even when no entry
	/// matched.
	/// </summary>
	public void UpdateServerUrl() {
		if (this.WasSuccessful()) {
			foreach (ServerPickerData s in response.Versions) {
				if (s.version == "1.1.3") {
					GameInfo.SetNewServerUrl(s.path);
					GameInfo.SetNewChatUrl(s.chat_url);
					GameInfo.SetNewPushUrl(s.push_url);
					GameInfo.SetNewS3BucketUrl(s.bucket);
					GameInfo.SetNewCDNUrl(s.cdn_url);
					GameInfo.SetPlugins(s.path);
					break;
				}
			}
			GameManager.Instance.InitPlugins();
		}
	}	

	public class ServerPickerData
	{
		public string version;
		public string path;
		public string chat_url;
		public string push_url;
		public string bucket;
		public string cdn_url;
	}

	public class Response
	{
		public ServerPickerData[] Versions;
	}
}
