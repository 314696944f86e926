/*
 * Downloads a versioned constants table and its signature from the CDN in parallel. The table is
 * decompressed to an ASCII string and the signature is decoded as UTF-8. Execute must finish as a
 * coroutine before GetResult is read; WasSuccessful tells whether both strings are set, and each
 * failure raises a desync notification.
 */
using System;
using System.Text;
using System.Collections;
using UnityEngine;

public class S3TableDownload
{
	// Change this when you want to download a new `{file}.lzf` or `{file}.sig`
	private const string FILE_NAME_PREFIX = "constants/constants-";
	private string JSON_FILE_NAME = String.Empty;
	private string SIG_FILE_NAME = String.Empty;
	// Do not change these.
	private MonoBehaviour _owner;
	private string _tableString;
	private string _sigString;
	private RequestState state;
	
	public S3TableDownload(MonoBehaviour owner)
	{
		this._owner = owner;
		this.state = RequestState.Ready;
	}
	
	public IEnumerator Execute (string tableVersion) {
		// For tableVersion "12" the names become "constants/constants-12.lzf" and
		// "constants/constants-12.sig".
		JSON_FILE_NAME = FILE_NAME_PREFIX + tableVersion + ".lzf";
		SIG_FILE_NAME = FILE_NAME_PREFIX + tableVersion + ".sig";
		this.state = RequestState.Executing;
		S3Download fileDownload = new S3Download(GameInfo.CDNUrl, JSON_FILE_NAME);
		// Both downloads are started without waiting so they run concurrently. The loop below
		// polls until both are complete, even when one has already failed.
		this._owner.StartCoroutine(fileDownload.Execute());
		S3Download sigDownload = new S3Download(GameInfo.CDNUrl, SIG_FILE_NAME);
		this._owner.StartCoroutine(sigDownload.Execute());
		
		while (!fileDownload.IsComplete() || !sigDownload.IsComplete())
		{
			yield return null;
		}
		
		byte[] file = fileDownload.GetResult();
		if (file == null)
		{
			DeclareFailure(fileDownload.GetError());
			yield break; 
		}
		
		// A failed decompression reports the table download's error.
		byte[] table = Compressor.Decompress(file);
		if (table == null) 
		{
			DeclareFailure(fileDownload.GetError());
			yield break;
		}
		// The table string is stored before the signature is checked, so after a signature failure
		// GetResult can still hand back a table with a null signature.
		this._tableString = Encoding.ASCII.GetString(table);
		
		byte[] signature = sigDownload.GetResult();
		if (signature == null) {
			DeclareFailure(sigDownload.GetError());
			yield break;
		}
		
		this._sigString = Encoding.UTF8.GetString(signature);
		
		this.state = RequestState.Successful;
	}
	
	private void DeclareFailure(string error)
	{
		this.state = RequestState.Failed;
		CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.RequestFailed, error, GameRequests.S3TableDownload, DesyncErrorValue.None));
	}
	
	/// <summary>
	/// Returns the stored strings as they are; check WasSuccessful first, since before success
	/// either may be null.
	/// </summary>
	public void GetResult(out string tableString, out string sigString) {
        tableString = this._tableString;
        sigString = this._sigString;
    }
	
	public bool IsComplete()
	{
		return this.state == RequestState.Successful || this.state == RequestState.Failed;
	}
	
	public bool WasSuccessful()
	{
		return this.state == RequestState.Successful;
	}
}
